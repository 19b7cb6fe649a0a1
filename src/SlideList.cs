/*
 * Turns touch drags into scrolling of a list of elements along one axis of this object's box
 * collider. Drag events from ObserverCollider components move a desired position, and each Update
 * eases a current position toward it. That current position is applied in one of two ways: by
 * moving a shared parent transform, or by placing and recycling each element as a wheel. On
 * release the desired position snaps to a page or clamps to bounds, and FocusChange fires once the
 * list settles. The elements and elementData lists run in parallel and must keep the same order,
 * and Awake must run before any element is added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BoxCol casts this.collider and SetupColliders fetches the ObserverCollider, so both components
/// must be present.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(ObserverCollider))]
public class SlideList : StoringMonoBehaviour
{
    /// <summary>
    /// When above zero, drag moves and snaps go through the DesiredPosition setter, which pulls an
    /// out-of-range value back to the bound times this factor; at zero or below, dragging can
    /// overshoot freely until release.
    /// </summary>
    public float softBoundsLimit;
    /// <summary>
    /// Sets the box collider's x and y size when matchColliderToVisibleArea is on. In ListBounds
    /// mode its axis component is also the page length: element i sits at
    /// visibleArea*i*intDirection.
    /// </summary>
    public Vector2 visibleArea = new Vector2(175f, 118f);
    public bool matchColliderToVisibleArea = true;
    public bool createBlockingColliders = true;
    /// <summary>
    /// SetMovementBlock recomputes this after every add and clear; while it is false, all three
    /// drag handlers return at once.
    /// </summary>
    private bool hasEnoughElementsForMovement = true;

    public Alignment alignment;
    public Direction direction;
    public SnapMode snapMode = SnapMode.CurrentPage;
    public SlideMode slideMode;
    public ElementMovementBounds movementBounds;

    /// <summary>
    /// Gap between neighbouring elements in Rotation placement and when the wheel moves an element
    /// to the other end.
    /// </summary>
    public float elementMargin = 1f;
    /// <summary>
    /// Becomes the z of every added element's local position, through Vector3.forward.
    /// </summary>
    public float depthElementOffset = -0.2f;

    /// <summary>
    /// Index of the slide axis inside Vector2 and Vector3 values; SetIntEnums sets it in Awake.
    /// </summary>
    private int intAlignment;
    /// <summary>
    /// Multiplier whose sign decides whether successive elements are laid out toward positive or
    /// negative axis values; page indexes derived from positions carry this sign.
    /// </summary>
    private int intDirection;
    private ObserverCollider observerCollider;
    private BoxCollider boxCollider;
    /// <summary>
    /// Stays null until CreateBlockers runs, and SetBlockers returns early until then.
    /// </summary>
    private BoxCollider[] blockingColliders;

    private float listEdgeStart;
    private float listEdgeEnd;
    private float slideSpeed;
    /// <summary>
    /// Target local axis position of the list. Only the intAlignment component is changed by drags,
    /// snaps and resets.
    /// </summary>
    private Vector3 desiredPosition;
    /// <summary>
    /// currentPosition as of the previous MoveListAsWheel pass; the difference is the shift added
    /// to every element slot each frame.
    /// </summary>
    private Vector3 lastPosition;
    private Vector3 currentPosition;
    private Vector3 offset;
    /// <summary>
    /// Axis delta divided by the real time since the previous move event. ClampPositionToPage
    /// compares it with changeFingerVelocity to decide a fling.
    /// </summary>
    private float fingerVelocity;
    private float fingerDistance;
    /// <summary>
    /// Element index recorded at drag start; a fling moves one step from this index.
    /// </summary>
    private int startingFocusedElement;

    private float previousRealTime;

    public Transform parent;
    public List<ListElement> elements = new List<ListElement>();
    /// <summary>
    /// Entry i describes elements[i]. Both lists are appended together and rotated together in
    /// MoveListAsWheel.
    /// </summary>
    public List<ElementData> elementData = new List<ElementData>();

    /// <summary>
    /// Per-element bookkeeping. currentLocalPosition is the element's slot along the list, and the
    /// transform's position can differ from it by the scale offset or by being parked at an edge.
    /// </summary>
    [Serializable]
    public class ElementData
    {
        public Vector3 currentLocalPosition;
        public Vector3 initialPosition;
        public Vector2 initialSize;
        public Vector3 initialScale;
    }

    /// <summary>
    /// Time of the previous ApplyPositionLerp, used to work out the frame delta for the lerp
    /// factor.
    /// </summary>
    private float realTime;
    private float desiredDistance;

    public bool scale;
    public bool manuallySetFirstElement;

    /// <summary>
    /// Lerp rate per second. At a 0.02 s frame the factor is 0.24, so each frame covers about a
    /// quarter of the remaining gap.
    /// </summary>
    private float slideSpeedBase = 12f;
    /// <summary>
    /// Allowed range for the list's axis position. SetMovementBounds sets it from the most recently
    /// added element.
    /// </summary>
    private float sliderPositionMin;
    private float sliderPositionMax;
    /// <summary>
    /// Finger speed, in world units per second, above which a release flings to the neighbouring
    /// element instead of the nearest one.
    /// </summary>
    private float changeFingerVelocity = 30f;

    /// <summary>
    /// True between begin and end of a drag; while it is set, the lerp never lands exactly and the
    /// settle-time focus event is held back.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// Set after a release or SetCurrentElement; ApplyPositionLerp clears it and raises FocusChange
    /// once the list is within 2 units of the target.
    /// </summary>
    private bool isAutoAnimatingList;
    /// <summary>
    /// When set, drags are ignored and SetCurrentElement jumps without animating.
    /// </summary>
    private bool blockSlideWithOpenGL1;

    /// <summary>
    /// In ListBounds mode the setter replaces an out-of-range axis value with the crossed bound
    /// times softBoundsLimit. For example, with min -350, limit 1.1 and value -400, it stores -385.
    /// Rotation mode stores the value unchanged.
    /// </summary>
    public Vector3 DesiredPosition
    {
        get
        {
            return desiredPosition;
        }
        set
        {
            if (movementBounds == ElementMovementBounds.ListBounds)
            {
                if (value[intAlignment] < sliderPositionMin)
                {
                    value[intAlignment] = sliderPositionMin * softBoundsLimit;
                }
                else if (value[intAlignment] > sliderPositionMax)
                {
                    value[intAlignment] = sliderPositionMax * softBoundsLimit;
                }
            }

            desiredPosition = value;
        }
    }

    /// <summary>
    /// The setter acts only when the value really changes: it resizes the collider, refits the
    /// blockers and raises ListVisibleAreaChanged. Bounds already computed by SetMovementBounds are
    /// not recomputed here.
    /// </summary>
    public Vector2 VisibleArea
    {
        get { return visibleArea; }

        set
        {
            if (visibleArea != value)
            {
                visibleArea = value;

                if (matchColliderToVisibleArea)
                {
                    SetBoxCollider();
                }

                if (createBlockingColliders)
                {
                    SetBlockers();
                }

                OnListVisibleAreaChanged(visibleArea);
            }
        }
    }

    /// <summary>
    /// Fills the boxCollider field on first access. MoveListAsWheel and the visibility tests read
    /// that field directly, so they rely on BoxCol having been read earlier, for example by
    /// SetBoxCollider in Awake.
    /// </summary>
    public BoxCollider BoxCol
    {
        get
        {
            if (boxCollider == null)
            {
                boxCollider = (BoxCollider)this.collider;
            }

            return boxCollider;
        }
    }

    /// <summary>
    /// True in frames where the axis gap between current and desired position exceeds 0.05.
    /// </summary>
    public bool IsAnimating { get; private set; }

    /// <summary>
    /// The axis index and the parent transform are set up here because AddElement and the drag
    /// handlers depend on them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (matchColliderToVisibleArea)
        {
            SetBoxCollider();
        }

        CreateParent();
        SetIntEnums();
        blockSlideWithOpenGL1 = Performance.DevicePerformance.Instance.IsOpenGL1();
    }

    // Use this for initialization
    void Start()
    {
        // The list's own collider gets the drag handlers. The blockers need the camera, so if it
        // is not loaded yet, creation waits for CameraLoaded.
        SetupColliders();

        if (createBlockingColliders)
        {
            if(PlacementManager.Instance.Cam != null)
            {
                CreateBlockingColliders();
            }
            else
            {
                PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
            }
        }

        // Announces the initial focused element unless the caller chooses it.
        if(!manuallySetFirstElement)
        {
            OnFocusChange();
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing a handler that was never added, or was already removed, is a no-op for C#
        // events.
        PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
    }

    // Update is called once per frame
    void Update()
    {
        MoveList();
    }

    private void OnDrawGizmos()
    {
    }

    private void HandleCameraLoaded()
    {
        // Unsubscribing first ensures the blockers are built only once.
        PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
        CreateBlockingColliders();
    }

    /// <summary>
    /// Records the time for velocity, marks the drag, remembers the starting element for a fling,
    /// and raises BeginMove.
    /// </summary>
    protected virtual void HandleObserverColliderBeginMove(ObserverTouch touch)
    {
        if (blockSlideWithOpenGL1) { return; }
        if (!hasEnoughElementsForMovement) { return; }

        previousRealTime = Time.realtimeSinceStartup;
        isMoving = true;

        startingFocusedElement = CalculateCurrentElement();
        OnBeginMove();
    }

    protected virtual void HandleObserverColliderMoving(ObserverTouch touch)
    {
        if (blockSlideWithOpenGL1) { return; }
        if (!hasEnoughElementsForMovement) { return; }

        // Only the slide-axis part of the touch delta is used, so cross-axis finger motion has no
        // effect.
        offset = Vector3.zero;
        offset[intAlignment] = touch.deltaWorldPosition[intAlignment];

        if (softBoundsLimit > 0f)
        {
            DesiredPosition += offset;
        }
        else
        {
            desiredPosition += offset;
        }

        // For example, a delta of 2 units 0.02 s after the previous event gives 100 units/s, which
        // counts as a fling against the 30 threshold.
        fingerVelocity = offset[intAlignment] / (Time.realtimeSinceStartup - previousRealTime);
        fingerDistance += offset[intAlignment];

        previousRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Snapping sets the target, and isAutoAnimatingList lets ApplyPositionLerp raise FocusChange
    /// when the list comes to rest.
    /// </summary>
    protected virtual void HandleObserverColliderEndMove(ObserverTouch touch)
    {
        if (blockSlideWithOpenGL1) { return; }
        if (!hasEnoughElementsForMovement) { return; }

        SnapList();

        isMoving = false;
        isAutoAnimatingList = true;
        fingerDistance = 0f;
    }

    /// <summary>
    /// Runs every Update and after placement resets: it first eases currentPosition, then applies
    /// it to the parent or the elements.
    /// </summary>
    private void MoveList()
    {
        ApplyPositionLerp();
        MoveElements();
    }

    private void MoveElements()
    {
        switch (slideMode)
        {
            case SlideMode.Together:
                MoveListTogether();
                break;

            case SlideMode.Wheel:
                MoveListAsWheel();
                break;
        }
    }

    /// <summary>
    /// CurrentPage chooses a page or element to land on. None only hard-clamps, and only in
    /// ListBounds mode, so in Rotation mode with None the list stays where the finger left it.
    /// </summary>
    private void SnapList()
    {
        switch (snapMode)
        {
            case SnapMode.CurrentPage:
                ClampPositionToPage();
                break;

            case SnapMode.None:
                if (movementBounds == ElementMovementBounds.ListBounds)
                {
                    ClampPositionToBounds();
                }
                break;
        }
    }

    /// <summary>
    /// The lerp factor is real elapsed time times slideSpeed, so Time.timeScale has no effect on
    /// it. For example, a gap of 10, a 0.02 s frame and a speed of 12 give t = 0.24, a move of 2.4.
    /// Vector3.Lerp clamps t to 1, so a long frame lands on the target directly.
    /// </summary>
    private void ApplyPositionLerp()
    {
        CalculateMovementSpeed();

        desiredDistance = Mathf.Abs(currentPosition[intAlignment] - desiredPosition[intAlignment]);

        IsAnimating = false;
        if (desiredDistance > 0.05f)
        {
            IsAnimating = true;
            currentPosition = Vector3.Lerp(currentPosition, desiredPosition, (Time.realtimeSinceStartup - realTime) * slideSpeed);
        }
        else if(!isMoving)
        {
            // When not dragging, a gap of 0.05 or less is closed exactly so the list stops.
            currentPosition = desiredPosition;
        }

        // FocusChange fires once per release or SetCurrentElement, as soon as the gap drops below
        // 2, slightly before motion ends.
        if (!isMoving && desiredDistance < 2f && isAutoAnimatingList)
        {
            isAutoAnimatingList = false;
            OnFocusChange();
        }

        // Updated every frame, even when idle, so the next lerp delta is one frame long.
        realTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Elements keep fixed local positions; only the shared parent follows currentPosition.
    /// </summary>
    private void MoveListTogether()
    {
		if(parent.localPosition != currentPosition)
			parent.localPosition = currentPosition;
    }

    /// <summary>
    /// Shifts every slot by this frame's movement and, when scale is set, shrinks elements by their
    /// distance from axis zero. Elements overlapping the collider span are placed at their slots,
    /// elements before the first visible one are parked just past the negative edge, and those
    /// after the visible run are parked past the positive edge. If too many hidden elements pile up
    /// on one side, some are moved to the other end and the pass runs again.
    /// </summary>
    private void MoveListAsWheel()
    {
        Vector3 listTransitionOffset = currentPosition - lastPosition;

        int firstVisibleElementIndex = -1;
        int lastVisibleElementIndex = -1;
        float minScaleFactor = 0.3f;
        // Parking at plus or minus (listHalfSize + element half size) puts an element just beyond
        // the collider edge.
        float listHalfSize = boxCollider.size[intAlignment] / 2f;

        float elementPositionOffset = 0f;
        Vector3 newPosition;
        float elementScaleFactor;
        for (int i = 0; i < elements.Count; i++)
        {
            elementScaleFactor = 1f;

            if (scale)
            {
                float elementPosition = elementData[i].currentLocalPosition[intAlignment];
                float elementGlobalPosition = elementPosition + parent.localPosition[intAlignment];
                if (Mathf.Abs(elementGlobalPosition) > 0f)
                {
                    // For example, with a collider axis size of 175, an element 70 from zero gets
                    // 1 - 70/175 = 0.6, while one at 150 gets 0.14, which the clamp raises to 0.3.
                    elementScaleFactor = 1f - (Mathf.Abs(elementGlobalPosition) / BoxCol.size[intAlignment]);
                }
                elementScaleFactor = Mathf.Clamp(elementScaleFactor, minScaleFactor, 1f);
                elements[i].transform.localScale = Vector3.Scale(new Vector3(elementScaleFactor, elementScaleFactor, 1f), elementData[i].initialScale);

                // Pulls shrunken elements toward zero. For size 50 and factor 0.6 the offset is
                // 50*2*0.16 = 16, applied against the sign of the position, so an element at +70
                // is drawn near +54. Without scale the offset stays 0.
                elementPositionOffset = elementData[i].initialSize[intAlignment] * 2f * (1f - elementScaleFactor) * (1f - elementScaleFactor) * -Mathf.Sign(elementGlobalPosition);
            }

            // The slot shift is applied after scaling, so the scale uses the slot's position from
            // the previous pass.
            elementData[i].currentLocalPosition += listTransitionOffset;

            // Once the first visible element is found, later elements are tested only against the
            // far edge.
            if (firstVisibleElementIndex >= 0)
            {
                if (ElementShouldBeVisibleEnd(i, elementPositionOffset, elementScaleFactor))
                {
                    lastVisibleElementIndex = i;

                    newPosition = elementData[i].currentLocalPosition;
                    newPosition[intAlignment] = elementData[i].currentLocalPosition[intAlignment] + elementPositionOffset;
                    elements[i].transform.localPosition = newPosition;
                }
                else
                {
                    // Skips rewriting a transform that is already parked at this edge.
                    if (elements[i].transform.localPosition[intAlignment] != listHalfSize + elementData[i].initialSize[intAlignment] / 2f)
                    {
                        newPosition = elementData[i].currentLocalPosition;
                        newPosition[intAlignment] = listHalfSize + elementData[i].initialSize[intAlignment] / 2f;
                        elements[i].transform.localPosition = newPosition;
                    }
                }
            }
            else
            {
                if (ElementShouldBeVisibleStart(i, elementPositionOffset, elementScaleFactor))
                {
                    firstVisibleElementIndex = i;
                    if (ElementShouldBeVisibleEnd(i, elementPositionOffset, elementScaleFactor))
                    {
                        newPosition = elementData[i].currentLocalPosition;
                        newPosition[intAlignment] = elementData[i].currentLocalPosition[intAlignment] + elementPositionOffset;
                        elements[i].transform.localPosition = newPosition;
                    }
                }
                else
                {
                    if (elements[i].transform.localPosition[intAlignment] != -listHalfSize - elementData[i].initialSize[intAlignment] / 2f)
                    {
                        newPosition = elementData[i].currentLocalPosition;
                        newPosition[intAlignment] = -listHalfSize - elementData[i].initialSize[intAlignment] / 2f;
                        elements[i].transform.localPosition = newPosition;
                    }
                }
            }
        }

        // Elements up to and including the first visible one, minus elements from the last visible
        // one to the end. For example, with 10 elements, first visible 5 and last visible 7, the
        // result is 6 - 3 = 3, so the loop moves 3/2 + 1 = 2 front elements to the back.
        int visibleElements = firstVisibleElementIndex + 1 - (elements.Count - lastVisibleElementIndex);
        bool elementListModified = false;
        
        if (visibleElements > 2)
        {
            ListElement toFront = null;
            ElementData toFrontData = null;
            ElementData outOfBoundsData = null;

            for (int i = 0; i <= visibleElements/2; i++)
            {
                toFront = elements[0];
                elements.RemoveAt(0);
                elements.Add(toFront);

                toFrontData = elementData[0];
                newPosition = toFront.transform.localPosition;
                newPosition[intAlignment] = listHalfSize + toFrontData.initialSize[intAlignment] / 2f;
                toFront.transform.localPosition = newPosition;

                elementData.RemoveAt(0);
                elementData.Add(toFrontData);

                outOfBoundsData = elementData[elementData.Count - 2];
                // The moved element's slot goes right after the previous last one. For example,
                // previous slot 120 with size 50, moved size 40 and margin 1 give 120 + 25 + 20 +
                // 1 = 166.
                toFrontData.currentLocalPosition[intAlignment] = outOfBoundsData.currentLocalPosition[intAlignment] + outOfBoundsData.initialSize[intAlignment] / 2f + toFrontData.initialSize[intAlignment] / 2f + elementMargin;
            }
            elementListModified = true;
        }
        else if (visibleElements < -2)
        {
            ListElement toFront = null;
            ElementData toFrontData = null;
            ElementData outOfBoundsData = null;
            int lastElementIndex = -1;

            for (int i = 0; i <= -visibleElements/2; i++)
            {
                lastElementIndex = elements.Count - 1;
                toFront = elements[lastElementIndex];
                elements.RemoveAt(lastElementIndex);
                elements.Insert(0, toFront);

                toFrontData = elementData[lastElementIndex];
                newPosition = toFront.transform.localPosition;
                newPosition[intAlignment] = -listHalfSize - toFrontData.initialSize[intAlignment] / 2f;
                toFront.transform.localPosition = newPosition;

                elementData.RemoveAt(lastElementIndex);
                elementData.Insert(0, toFrontData); 
                
                outOfBoundsData = elementData[1];
                toFrontData.currentLocalPosition[intAlignment] = outOfBoundsData.currentLocalPosition[intAlignment] - outOfBoundsData.initialSize[intAlignment] / 2f - toFrontData.initialSize[intAlignment] / 2f - elementMargin;
            }
            elementListModified = true;
        }

        // Saving this before the recursive call means the repeat pass adds a zero shift and only
        // re-places elements.
        lastPosition = currentPosition;

        if (elementListModified)
        {
            // Repeats until the imbalance is between -2 and 2.
            MoveListAsWheel();
        }
    }

    /// <summary>
    /// True when the element's edge on the far side (its half size, scaled) reaches the collider's
    /// negative edge, with 0.1 tolerance.
    /// </summary>
    private bool ElementShouldBeVisibleStart(int elementIndex, float elementPositionOffset, float elementScaleFactor)
    {
        float elementSize = elementData[elementIndex].initialSize[intAlignment] / 2f * elementScaleFactor;

        if (elementData[elementIndex].currentLocalPosition[intAlignment] + elementPositionOffset + elementSize + 0.1f < -(boxCollider.size[intAlignment] / 2f))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The end-side test uses the unscaled half size, unlike the start-side test.
    /// </summary>
    private bool ElementShouldBeVisibleEnd(int elementIndex, float elementPositionOffset, float elementScaleFactor)
    {
        float elementSize = elementData[elementIndex].initialSize[intAlignment] / 2f;

        if (elementData[elementIndex].currentLocalPosition[intAlignment] + elementPositionOffset - elementSize - 0.1f > boxCollider.size[intAlignment] / 2f)
        {
            return false;
        }

        return true;
    }

    private void CalculateMovementSpeed()
    {
        PositionOutOfBoundsDistance(desiredPosition);
        slideSpeed = slideSpeedBase;
    }

    /// <summary>
    /// In ListBounds mode, returns how far the position lies past the crossed bound, for example 20
    /// for position 20 when the max is 0; otherwise 0.
    /// </summary>
    private float PositionOutOfBoundsDistance(Vector3 position)
    {
        if (movementBounds == ElementMovementBounds.ListBounds)
        {
            if (position[intAlignment] < sliderPositionMin)
            {
                return Mathf.Abs(sliderPositionMin - position[intAlignment]);
            }
            else if (position[intAlignment] > sliderPositionMax)
            {
                return Mathf.Abs(sliderPositionMax - position[intAlignment]);
            }
        }

        return 0f;
    }

    /// <summary>
    /// Hard clamp of the target to the range. It returns true when a clamp happened, so
    /// ClampPositionToPage then skips picking a page.
    /// </summary>
    private bool ClampPositionToBounds()
    {
        if (movementBounds == ElementMovementBounds.ListBounds)
        {
            if (desiredPosition[intAlignment] < sliderPositionMin)
            {
                desiredPosition[intAlignment] = sliderPositionMin;
                return true;
            }
            else if (desiredPosition[intAlignment] > sliderPositionMax)
            {
                desiredPosition[intAlignment] = sliderPositionMax;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Lands on the nearest element, or on a fast release one step from the drag's starting
    /// element, toward the finger's direction.
    /// </summary>
    private void ClampPositionToPage()
    {
        bool clampedToBounds = ClampPositionToBounds();

        if (!clampedToBounds)
        {
            int result = CalculateCurrentElement();

            if (Mathf.Abs(fingerVelocity) > changeFingerVelocity)
            {
                if (movementBounds == ElementMovementBounds.ListBounds)
                {
                    // Indexes are signed here: with intDirection +1 the page of element i is -i.
                    // Multiplying by directionSign makes the index positive for the clamp and then
                    // restores its sign. For example, start -2 and a negative fling with 10
                    // elements give -3, then 3, then -3.
                    result = startingFocusedElement + (int)Mathf.Sign(fingerVelocity);
                    int directionSign = (int)Mathf.Sign(-intDirection);
                    result = Mathf.Clamp(result * directionSign, 0, elements.Count - 1) * directionSign;
                }
                else
                {
                    result = startingFocusedElement + (int)Mathf.Sign(fingerVelocity) * -intDirection;
                }
            }

            // The target is re-run through the setter only when soft bounds are active.
            desiredPosition[intAlignment] = CalculateDesiredPositionForElement(result);
            
            if (softBoundsLimit > 0f)
            {
                DesiredPosition = desiredPosition;
            }
        }
    }

    /// <summary>
    /// Called once per added element, with that element's position as the current last one. In
    /// CurrentPage mode the range runs from 0 to -lastElementPosition; with 4 elements, a page of
    /// 175 and intDirection +1, that gives min -525 and max 0. In None mode the ends are moved by
    /// half the visible area and by half the end elements' sizes. For example, with intDirection
    /// +1, a visible area of 175 and a first size of 50, max = -87.5 + 25 = -62.5.
    /// </summary>
    private void SetMovementBounds(float lastElementPosition)
    {
        switch (snapMode)
        {
            case SnapMode.CurrentPage:
                if (intDirection < 0)
                {
                    sliderPositionMax = -lastElementPosition;
                    sliderPositionMin = 0f;
                }
                else
                {
                    sliderPositionMax = 0f;
                    sliderPositionMin = -lastElementPosition;
                }
                break;

            case SnapMode.None:
                if (intDirection < 0)
                {
                    sliderPositionMin = VisibleArea[intAlignment] / 2f + intDirection * elements[0].Size[intAlignment] / 2f;
                    sliderPositionMax = -lastElementPosition - VisibleArea[intAlignment] / 2f - intDirection * elements[elements.Count - 1].Size[intAlignment] / 2f;
                }
                else
                {
                    sliderPositionMax = -VisibleArea[intAlignment] / 2f + intDirection * elements[0].Size[intAlignment] / 2f;
                    sliderPositionMin = -lastElementPosition + VisibleArea[intAlignment] / 2f - intDirection * elements[elements.Count - 1].Size[intAlignment] / 2f;
                }
                break;
        }
    }

    /// <summary>
    /// In CurrentPage mode dragging needs at least two elements. In None mode it is allowed only in
    /// Rotation mode, and only when the span between first and last plus their full sizes exceeds
    /// the visible area. For example, 150 + 40 + 40 = 230 &gt; 175 allows it.
    /// </summary>
    private void SetMovementBlock()
    {
        switch (snapMode)
        {
            case SnapMode.CurrentPage:
                hasEnoughElementsForMovement = elements.Count > 1;
                break;

            case SnapMode.None:
                if (elements.Count > 0 && movementBounds == ElementMovementBounds.Rotation)
                {
                    ListElement first = elements[0];
                    ListElement last = elements[elements.Count - 1];
                    float distBetweenFirstAndLast = Mathf.Abs(first.transform.localPosition[intAlignment] - last.transform.localPosition[intAlignment]) + first.Size[intAlignment] + last.Size[intAlignment];
                    hasEnoughElementsForMovement = distBetweenFirstAndLast > VisibleArea[intAlignment];
                }
                else
                {
                    hasEnoughElementsForMovement = false;
                }
                break;
        }
    }

    /// <summary>
    /// In ListBounds mode, returns the target divided by the page length, rounded and signed; for
    /// example, -370 / 175 rounds to -2. In Rotation mode, returns the index whose slot is nearest
    /// axis zero, which needs at least one elementData entry.
    /// </summary>
    public int CalculateCurrentElement()
    {
        if (movementBounds == ElementMovementBounds.ListBounds)
        {
            return Mathf.RoundToInt(desiredPosition[intAlignment] / visibleArea[intAlignment]);
        }
        else
        {
            int closestElement = 0;
            float closestElementDistance = Mathf.Abs(elementData[0].currentLocalPosition[intAlignment]);

            for (int i = 1; i < elementData.Count; i++)
            {
                if (Mathf.Abs(elementData[i].currentLocalPosition[intAlignment]) < closestElementDistance)
                {
                    closestElement = i;
                    closestElementDistance = Mathf.Abs(elementData[i].currentLocalPosition[intAlignment]);
                }
            }

            return closestElement;
        }
    }

    /// <summary>
    /// In Rotation mode, picks the list position that moves the element's slot to zero, because
    /// every slot shifts by the same amount as the list. For example, current 0 and slot 120 give a
    /// target of -120.
    /// </summary>
    private float CalculateDesiredPositionForElement(int elementIndex)
    {
        if (movementBounds == ElementMovementBounds.ListBounds)
        {
            return elementIndex * visibleArea[intAlignment];
        }
        else
        {
            return currentPosition[intAlignment] - elementData[Mathf.Abs(elementIndex)].currentLocalPosition[intAlignment];
        }
    }

    /// <summary>
    /// Adds every element without resetting placement, raises ListCreated once, and then, unless
    /// manuallySetFirstElement is set, jumps to the first element and announces focus.
    /// </summary>
    public void AddElementRange(List<ListElement> elementsToAdd)
    {
        foreach (ListElement element in elementsToAdd)
        {
            AddElementWithoutUpdating(element);
        }

        OnListCreated();

        if (!manuallySetFirstElement)
        {
            ResetSliderPlacement();
            OnFocusChange();
        }
    }

    /// <summary>
    /// In Rotation mode each element is packed after the previous one. For example, previous slot 0
    /// with size 50, new size 40, margin 1 and direction +1 give 46. In ListBounds mode each
    /// element gets its own page: index 2 with a page of 175 sits at 350.
    /// </summary>
    private void AddElementWithoutUpdating(ListElement element)
    {
        element.slideList = this;
        element.transform.parent = parent;

        Vector3 position = Vector3.forward * depthElementOffset;

        if (movementBounds == ElementMovementBounds.Rotation)
        {
            if (elements.Count == 0)
            {
                position[intAlignment] = 0f;
            }
            else
            {
                position[intAlignment] = elementData[elementData.Count - 1].currentLocalPosition[intAlignment] + (elementData[elementData.Count - 1].initialSize[intAlignment] / 2f + elementMargin + element.Size[intAlignment] / 2f) * intDirection;
            }
        }
        else
        {
            position[intAlignment] = visibleArea[intAlignment] * elements.Count * intDirection;
        }

        // Appended alongside elements so that index i matches in both lists.
        elementData.Add(new ElementData()
        {
            initialPosition = position,
            currentLocalPosition = position,
            initialSize = element.Size,
            initialScale = element.transform.localScale
        });

        elements.Add(element);

        SetMovementBounds(position[intAlignment]);
        element.transform.localPosition = position;
        SetMovementBlock();

        ParkingGame.Util.MoveToLayer(element.transform, gameObject.layer);
        // Drags that start on the element's own colliders drive the same handlers, so they scroll
        // the list.
        SetUpelementsColliders(element);
        OnElementAdded(element);
    }

    /// <summary>
    /// Resets to the first element's position but raises no focus event.
    /// </summary>
    public void AddElement(ListElement element)
    {
        AddElementWithoutUpdating(element);
        ResetSliderPlacement();
    }

    /// <summary>
    /// Sets both current and desired to the first element's bound so the list jumps there without
    /// easing: max when direction is positive, min when it is negative.
    /// </summary>
    private void ResetSliderPlacement()
    {
        if (intDirection < 0)
        {
            currentPosition[intAlignment] = sliderPositionMin;
            desiredPosition[intAlignment] = sliderPositionMin;
        }
        else
        {
            currentPosition[intAlignment] = sliderPositionMax;
            desiredPosition[intAlignment] = sliderPositionMax;
        }
        MoveList();
    }

    /// <summary>
    /// Animates unless the OpenGL1 flag is set.
    /// </summary>
    public void SetCurrentElement(int element)
    {
        if (blockSlideWithOpenGL1)
        {
            SetCurrentElement(element, false);
        }
        else
        {
            SetCurrentElement(element, true);
        }
    }

    public void SetCurrentElement(int element, bool animate)
    {
        // The index is clamped to the list, then signed with -intDirection to match page signs.
        // For example, 12 with 10 elements and intDirection +1 becomes 9, then -9. Rotation mode
        // takes the absolute value back when it looks up the slot.
        element = Mathf.Clamp(element, 0, elements.Count - 1) * -intDirection;

        desiredPosition[intAlignment] = CalculateDesiredPositionForElement(element);
        isAutoAnimatingList = true;
        if (softBoundsLimit > 0f)
        {
            DesiredPosition = desiredPosition;
        }

        OnBeginMove();

        if (!animate)
        {
            currentPosition[intAlignment] = desiredPosition[intAlignment];
            // MoveElements skips the lerp and applies the jumped position directly.
            MoveElements();
            OnFocusChange();
        }
    }

    public void SetCurrentElement(ListElement element, bool animate = true)
    {
        // Nothing happens if the element is not in the list (IndexOf returns -1) or equals the
        // value CalculateCurrentElement returns.
        int elementIndex = elements.IndexOf(element);
        int currentElement = CalculateCurrentElement();

        if (elementIndex >= 0 && elementIndex != currentElement)
        {
            SetCurrentElement(elementIndex, animate);
        }
    }

    public void SwitchToElementByOne(int direction)
    {
        // Mathf.Sign returns 1 for 0, so a direction of 0 moves forward.
        SetCurrentElement(Mathf.Abs(CalculateCurrentElement()) + (int)Mathf.Sign(direction));
    }

    #region ListBlocker

    public event Action BeginMove;
    public event Action<ListElement> FocusChange;
    public event Action<ListElement> ElementAdded;
    public event Action ElementRangeAdded;

    private void OnBeginMove()
    {
        if (BeginMove != null)
        {
            BeginMove();
        }
    }

    #endregion

    /// <summary>
    /// Does nothing without subscribers or elements; it picks the element by the absolute value of
    /// the signed index.
    /// </summary>
    public void OnFocusChange()
    {
        if (FocusChange != null && elements != null && elements.Count > 0)
        {
            FocusChange(elements[Mathf.Abs(CalculateCurrentElement())]);
        }
    }

    private void OnElementAdded(ListElement listElement)
    {
        if (ElementAdded != null)
        {
            ElementAdded(listElement);
        }
    }

    //Event: ListCleared
    public event Action ListCleared;
    public void ClearList()
    {
        // Clears only the bookkeeping and positions. The element objects stay under parent, and
        // unhooking their colliders is the separate DisconnectElementsColliders call.
        desiredPosition[intAlignment] = currentPosition[intAlignment] = 0;
        elements.Clear();
        elementData.Clear();
        // With no elements, both snap modes end up disallowing drags.
        SetMovementBlock();
        MoveElements();
        OnListCleared();
    }
    private void OnElementRangeAdded()
    {
        Action action = this.ElementRangeAdded;
        if (action != null)
        {
            action();
        }
    }
    private void OnListCleared()
    {
        Action action = this.ListCleared;
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// ListBounds gives each element one page with a clamped range; Rotation packs elements by size
    /// plus margin and never clamps.
    /// </summary>
    public enum ElementMovementBounds
    {
        ListBounds,
        Rotation
    }

    public enum SlideMode
    {
        Together,
        Wheel
    }

    public enum SnapMode
    {
        None,
        CurrentPage
    }

    #region Collider

    private void SetUpelementsColliders(ListElement element)
    {
        ObserverCollider[] elementColliders = element.GetComponentsInChildren<ObserverCollider>();

        foreach (ObserverCollider collider in elementColliders)
        {
            SetColliderEvents(collider);
        }
    }

    /// <summary>
    /// Reverses SetUpelementsColliders for every ObserverCollider under the element.
    /// </summary>
    public void DisconnectElementsColliders(ListElement element)
    {
        ObserverCollider[] elementColliders = element.GetComponentsInChildren<ObserverCollider>();
        
        foreach (ObserverCollider collider in elementColliders)
        {
            RemoveColliderEvents(collider);
        }
    }

    /// <summary>
    /// The container sits at identity under the list so the blockers' local coordinates match the
    /// list's.
    /// </summary>
    private void CreateBlockingColliders()
    {
        GameObject blockingCollidersParent = new GameObject("CollisionBlockers");
        blockingCollidersParent.transform.parent = this.transform;
        blockingCollidersParent.transform.localPosition = Vector3.zero;
        blockingCollidersParent.transform.localRotation = Quaternion.identity;
        blockingCollidersParent.transform.localScale = Vector3.one;
        CreateBlockers(blockingCollidersParent.transform);
        SetBlockers();
    }

    /// <summary>
    /// Builds two objects, each with a BoxCollider and an ObserverCollider, on the list's layer; no
    /// handlers are attached to them here.
    /// </summary>
    private void CreateBlockers(Transform parent)
    {
        blockingColliders = new BoxCollider[2];

        for (int i = 0; i < 2; i++)
        {
            GameObject go = new GameObject("CollisionBlocker" + (i + 1).ToString(), new System.Type[] { typeof(BoxCollider), typeof(ObserverCollider) });
            go.layer = this.gameObject.layer;
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            blockingColliders[i] = go.GetComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Sizes the two blockers so that, with the list collider, they add up to twice the camera
    /// half-extent along the axis. orthographicSize is half the height and is scaled by aspect for
    /// horizontal lists. For example, a half-extent of 284, a list at 40, center 0, size 175 and
    /// scale 1 give 156.5 and 236.5; with 175 that is 568. Blocker 0 goes on the positive side,
    /// blocker 1 on the negative side, both at z -0.9.
    /// </summary>
    private void SetBlockers()
    {
        if (blockingColliders == null) { return; }

        Camera cameraComponent = PlacementManager.Instance.Cam;
        float cameraSize = cameraComponent.orthographicSize;
        if (alignment == Alignment.Horizontal)
        {
            cameraSize = cameraSize * (PlacementManager.ScreenWidth / (float)PlacementManager.ScreenHeight);
        }

        float parentScreenEdgeWorldDistance = transform.localPosition[intAlignment] + (BoxCol.center[intAlignment] / transform.localScale[intAlignment]);
        float cameraToSlideListEdgeDistance = cameraSize - parentScreenEdgeWorldDistance;
        float blocker1ToSlideListEdgeDistPerAxis = cameraToSlideListEdgeDistance - (BoxCol.size[intAlignment] / transform.localScale[intAlignment] / 2f);
        float blocker2ToSlideListEdgeDistPerAxis = cameraSize + parentScreenEdgeWorldDistance - (BoxCol.size[intAlignment] / transform.localScale[intAlignment] / 2f);

        // Picks the other of the two axis indexes: 0 becomes 1 and 1 becomes 0.
        int crossAlignment = (intAlignment + 1) % 2;

        Vector3 collider1Size;
        collider1Size = new Vector3();
        collider1Size[intAlignment] = blocker1ToSlideListEdgeDistPerAxis;
        collider1Size[crossAlignment] = BoxCol.size[crossAlignment] / transform.localScale[crossAlignment];
        Vector3 collider2Size;
        collider2Size = new Vector3();
        collider2Size[intAlignment] = blocker2ToSlideListEdgeDistPerAxis;
        collider2Size[crossAlignment] = BoxCol.size[crossAlignment] / transform.localScale[crossAlignment];

        blockingColliders[0].size = collider1Size;
        blockingColliders[1].size = collider2Size;

        Vector3 newPosition = Vector3.zero;
        newPosition.z = -0.9f;

        newPosition[intAlignment] = BoxCol.size[intAlignment] / transform.localScale[intAlignment] / 2f + blockingColliders[0].size[intAlignment] / 2f + BoxCol.center[intAlignment] / transform.localScale[intAlignment];
        newPosition[crossAlignment] = BoxCol.center[crossAlignment] / transform.localScale[crossAlignment];
        blockingColliders[0].transform.localPosition = newPosition;
        
        newPosition[intAlignment] = -(BoxCol.size[intAlignment] / transform.localScale[intAlignment] / 2f + blockingColliders[1].size[intAlignment] / 2f) + BoxCol.center[intAlignment] / transform.localScale[intAlignment];
        newPosition[crossAlignment] = BoxCol.center[crossAlignment] / transform.localScale[crossAlignment];
        blockingColliders[1].transform.localPosition = newPosition;
    }

    private void SetupColliders()
    {
        observerCollider = GetComponent<ObserverCollider>();
        observerCollider.cancelOnExitCollider = false;
        SetColliderEvents(observerCollider);
    }

    private void SetColliderEvents(ObserverCollider collider)
    {
        collider.cancelOnExitCollider = false;
        collider.BeginMove += HandleObserverColliderBeginMove;
        collider.Moving += HandleObserverColliderMoving;
        collider.EndMove += HandleObserverColliderEndMove;
    }

    public void RemoveColliderEvents(ObserverCollider collider)
    {
        collider.BeginMove -= HandleObserverColliderBeginMove;
        collider.Moving -= HandleObserverColliderMoving;
        collider.EndMove -= HandleObserverColliderEndMove;
    }

    /// <summary>
    /// The collider takes the visible area with zero depth, centred on this object.
    /// </summary>
    private void SetBoxCollider()
    {
        BoxCol.size = new Vector3(visibleArea.x, visibleArea.y, 0f);
        BoxCol.center = Vector3.zero;
    }

    #endregion

    /// <summary>
    /// Vertical lists negate the direction value, so the same Direction lays elements out with the
    /// opposite sign compared with horizontal lists.
    /// </summary>
    private void SetIntEnums()
    {
        intAlignment = (int)alignment;
        if (alignment == Alignment.Horizontal)
        {
            intDirection = (int)direction;
        }
        else
        {
            intDirection = -(int)direction;
        }
    }

    /// <summary>
    /// Holds all elements. Together mode moves this transform, while Wheel mode moves the elements
    /// inside it.
    /// </summary>
    private void CreateParent()
    {
        GameObject parentGo = new GameObject("Parent");
        parentGo.transform.parent = transform;
        parentGo.transform.localPosition = Vector3.zero;
        parent = parentGo.transform;
    }

    #region IListBlockerState

    /// <summary>
    /// Raised by the VisibleArea setter with the new area.
    /// </summary>
    public event Action<Vector2> ListVisibleAreaChanged;
    private void OnListVisibleAreaChanged(Vector2 visibleArea)
    {
        if (ListVisibleAreaChanged != null)
        {
            ListVisibleAreaChanged(visibleArea);
        }
    }

    /// <summary>
    /// Raised once per AddElementRange batch, after all of its elements are added.
    /// </summary>
    public event Action ListCreated;
    private void OnListCreated()
    {
        if (ListCreated != null)
        {
            ListCreated();
        }
    }
    #endregion
}
