/// <summary>
/// GUI member read by swipes: a touch that slides off the collider is not cancelled, so it still
/// ends with its end-move and touch-up.
/// </summary>
public class TouchSurface : GUIMember 
{
    protected override void Start()
    {
        base.Start();
        observerCollider.cancelOnExitCollider = false;
    }
}
