/*
 * One handler method, called when the back button is pressed.
 */
namespace MelriRia
{
    public interface IBackButtonListener
    {
        void onBackButtonPress();
    }
}
