/// <summary>
/// Handler type for a touch event, receiving the tracked ObserverTouch.
/// </summary>
public delegate void ObserverColliderTouchEventHandler(ObserverTouch touch);
