/// <summary>
/// Groups touches from the DragObserver instance and reports changes to a delegate.
/// CreateMultiTouch marks it running; BeginMultiTouch and MultiTouch store the changed touch index
/// and call the delegate; EndMultiTouch drops the delegate and clears multiTouch on the first
/// TouchCount touches.
/// </summary>
public class ObserverMultiTouch {
	// attributes
	public bool Running;
	public bool Start;
	public int ModifiedTouchIdx;
	public int TouchCount;
	public int MultiTouchId;
	public ObserverTouch []Touches;

	// user data
	public UnityEngine.Object UserData;

	// events
	public MultiTouchDelegate TouchDelegate;

	// root
	public DragObserver Observer;


	// helper property
	public ObserverTouch ModifiedTouch {
		get{return Observer.Touches[ModifiedTouchIdx];}
		}

	// constructor
	public ObserverMultiTouch(int multiId) {
		Running = false;
		Touches = new ObserverTouch[DragObserver.MaxTouchCount];
		MultiTouchId = multiId;
		Observer = DragObserver.Instance;
		}

	// user events
	public void BeginMultiTouch(int touchId) {
		ModifiedTouchIdx = touchId;
		// Start is true only while the delegate runs from here, so a handler can tell the first
		// call from later ones.
		Start = true;
		if (TouchDelegate != null)
			TouchDelegate(this);
		Start = false;
		}
	public void EndMultiTouch() {
		TouchDelegate = null;
		Running = false;
		for (int nIter = 0; nIter < TouchCount; nIter++)
				Touches[nIter].multiTouch = false;
		}
	public void CreateMultiTouch() {Running = true;}
	public void MultiTouch(int TouchId) {
		ModifiedTouchIdx = TouchId;
		if (TouchDelegate != null)
			TouchDelegate(this);
		}
	}
