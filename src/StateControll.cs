/*
 * A touch surface that holds an integer State between minState and maxState and steps it by one on
 * a tap or a slide along the chosen axis. Touch-down records the position and clears wasMoving.
 * When a drag ends, the state steps and wasMoving is set; a touch-up steps the state only if no
 * drag has ended since touch-down. Every change records LastState and raises StateChange(State,
 * LastState) through OnStateChange, which subclasses override to react.
 */
using UnityEngine;

public class StateControll : TouchSurface 
{
    public enum Axis {x, y, z};

    public int maxState;
    public int minState;
    public Axis axis;
    public int defaultState;
    public bool allowRotateState;

    private Camera cam;
    private float minimumSlideDistance = 5f;

    protected bool wasMoving;
    protected Vector3 touchDownPosition;

    public int State
    {
        get;
        protected set;
    }
    public int LastState
    {
        get;
        protected set;
    }


    protected override void Start()
    {
        base.Start();
        State = defaultState;
        LastState = defaultState;
        // Camera used to project this object's position to the screen when a tap is interpreted.
        cam = DragObserver.Instance.Cam;
        OnStateChange();
    }

    protected void ResetState()
    {
        State = defaultState;
        LastState = defaultState;
        OnStateChange();
    }

    Vector3 GetRelativePosition()
    {
        return cam.WorldToScreenPoint(transform.position);
    }

    public override void HandleColliderTouchUp(ObserverTouch touch)
    {
        base.HandleColliderTouchUp(touch);
        if (!wasMoving)
        {
            ChangeState(touch);
        }
    }
    public override void HandleColliderEndMove(ObserverTouch touch)
    {
        wasMoving = true;
        base.HandleColliderEndMove(touch);
        ChangeState(touch);
    }

    public override void HandleColliderTouchDown(ObserverTouch touch)
    {
        wasMoving = false;
        base.HandleColliderTouchDown(touch);
        touchDownPosition = touch.position;
    }

    void ChangeState(ObserverTouch touch)
    {
        Vector3 relativePos = GetRelativePosition();
        // The axis enum value indexes the matching component of the Vector3: x is 0, y is 1, z is
        // 2.
        float horizontalSlideDist =  Mathf.Abs(touch.position[(int)axis] - touchDownPosition[(int)axis]);

        // With axis x and touch-down at 100, a release at 120 is a 20-unit slide, so a rightward
        // slide increases the state. A tap at 103 moves under 5 units, so it is compared with the
        // object's screen x instead: at 200, 103 ≤ 200 decreases the state.
        if ((touch.position[(int)axis] > touchDownPosition[(int)axis] && horizontalSlideDist >= minimumSlideDistance) || (touch.position[(int)axis] > relativePos[(int)axis] && horizontalSlideDist < minimumSlideDistance))
        {
            IncreaseState();
        }
        else if ((touch.position[(int)axis] < touchDownPosition[(int)axis] && horizontalSlideDist >= minimumSlideDistance) || (touch.position[(int)axis] <= relativePos[(int)axis] && horizontalSlideDist < minimumSlideDistance))
        {
            DecreaseState();
        }
    }



    /// <summary>
    /// At maxState the state wraps to minState only when allowRotateState is set; otherwise nothing
    /// changes and no event is raised.
    /// </summary>
    public void IncreaseState()
    {
        if (State < maxState)
        {
            LastState = State;
            State += 1;
            OnStateChange();
        }
        else if(allowRotateState)
        {
            LastState = State;
            State = minState;
            OnStateChange();
        }
    }

    public void DecreaseState()
    {
        if (State > minState)
        {
            LastState = State;
            State -= 1;
            OnStateChange();
        }
        else if (allowRotateState)
        {
            LastState = State;
            State = maxState;
            OnStateChange();
        }
    }

    /// <summary>
    /// Changes State without a range check and without raising StateChange.
    /// </summary>
    public virtual void SetStateWithoutEvent(int state)
    {
        LastState = State;
        State = state;
    }

    public event System.Action<int, int> StateChange;
    protected virtual void OnStateChange()
    {
        if (StateChange != null)
        {
            StateChange.Invoke(State, LastState);
        }
    }
}
