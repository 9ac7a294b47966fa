/*
 * Back button plays the click sound, then pops the top view.
 */
namespace Sunflower
{

    public class StaffView : ViewBase
    {
        public void OnBtnCbBack()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            ViewController.PopView();
        }
    }

}
