/*
 * Main menu buttons: play opens the map, trains opens the train chooser.
 */
namespace Dordevel.UI
{
    public class MainMenuScreen : AbstractScreen
    {
        public void OnPlayButton()
        {
            _controller.GoToScreen<MapScreen>(this);
        }

        public void OnTrainsButton()
        {
            _controller.GoToScreen<ChooseTrainScreen>(this);
        }
    }
}
