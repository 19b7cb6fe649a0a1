/*
 * Shows a touch button that, when its own collider is touched, tells FlyScript to brake the
 * airplane and hides itself again. The button starts hidden. The static Show and Hide calls reach
 * the instance that Start caches.
 */
using UnityEngine;

public class BreakButton : MonoBehaviour {

	private static BreakButton instance;

	private ObserverCollider oc;

	public static BreakButton Instance {
		get {
            if (instance == null)
            {
				instance = FindObjectOfType(typeof(BreakButton)) as BreakButton;
			}

			return instance;
		}
	}
	
	void Start () {
		// Kept here because FindObjectOfType no longer finds the button once it is hidden.
		instance = this;
		oc = GetComponent<ObserverCollider>();
		oc.TouchDown += new ObserverColliderTouchEventHandler (HandleTouchDown);

		hide ();
	}

	private void HandleTouchDown (ObserverTouch touch)
	{
		// The name check ignores touches that the shared ObserverCollider reports for other
		// colliders.
		if(touch.touchCollider.name=="BreakButton")
		{
			FlyScript.BreakAirplane();
			hide();
        }
	}

	void OnDestroy()
	{
        oc.TouchDown -= new ObserverColliderTouchEventHandler(HandleTouchDown);
	}

	private void show()
	{
		gameObject.SetActive (true);
	}

	private void hide()
	{
		gameObject.SetActive (false);
	}

	public static void Show()
	{
		Instance.show ();
	}

	public static void Hide()
	{
		Instance.hide ();
	}
}
