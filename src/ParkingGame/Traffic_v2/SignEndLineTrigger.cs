/*
 * Passes a qualifying entry into the end line to the parent sign.
 */
namespace ParkingGame.Traffic_v2
{
    public class SignEndLineTrigger : SignTrigger
    {
        protected override void OnEnter()
        {
            _sign.OnEndLineEnter();
        }
    }
}
