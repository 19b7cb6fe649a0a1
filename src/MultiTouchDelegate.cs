/// <summary>
/// Callback that receives the ObserverMultiTouch an event is about.
/// </summary>
public delegate void MultiTouchDelegate(ObserverMultiTouch multiTouch);
