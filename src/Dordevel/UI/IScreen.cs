/*
 * The show and hide calls through which screens are switched.
 */
namespace Dordevel.UI
{
    public interface IScreen
    {
        void Show(object[] args);

        void Hide();
    }
}
