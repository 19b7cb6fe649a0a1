
/*
 * Makes a button press, after the base command handling, skip the current story dialog.
 */
namespace ParkingGame.Story {
    public class StorySkipButtonCommand : ButtonCommand {

        protected override void HandlePressed(Button button) {
            base.HandlePressed(button);
            StoryManager.Instance.SkipDialog();
        }
    }
}
