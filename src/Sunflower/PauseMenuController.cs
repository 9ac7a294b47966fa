/*
 * Drives the pause menu. Every button plays the click sound first and then opens another view,
 * opens a web page, or pops this menu and broadcasts a game message. The music switch mutes sound
 * through the listener's volume.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
    public class PauseMenuController : ViewBase
    {
        /// <summary>
        /// It is static, so the choice outlives each menu instance. OnViewPushed redraws the switch
        /// from it every time the menu opens.
        /// </summary>
        private static bool _musicOn = true;
        public RectTransform rtfMusicSwitchHandle;
        public Image imgMusicSwitchBg;

        private void SetMusicSwitch(bool b)
        {
            // The handle sits at -20 when on and at +20 when off.
            rtfMusicSwitchHandle.anchoredPosition = b ? new Vector2(-20, 0) : new Vector2(20, 0);
            imgMusicSwitchBg.sprite = b
                ? ResController.Ins.menuAndViewAtlas.GetSprite("switch_on01")
                : ResController.Ins.menuAndViewAtlas.GetSprite("switch_off01");
        }

        public override void OnViewPushed()
        {
            SetMusicSwitch(_musicOn);
        }

        public void OnBtnCbHelp()
        {
            // Help pops this menu before pushing its own view, while Staff, Gallery and Rank stack
            // on top of the menu. IsReview is set to true on the Help view.
            Pop();
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            var ctrl = Instantiate(ResController.Ins.pfbHelpView).GetComponent<ViewBase>();
            ctrl.GetComponent<HelpViewController>().IsReview = true;
            ViewController.PushView(ctrl);
        }

        public void OnBtnCbStaff()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            var ctrl = Instantiate(ResController.Ins.pfbStaffView).GetComponent<ViewBase>();
            ViewController.PushView(ctrl);
        }

        public void OnBtnCbGallery()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            var ctrl = Instantiate(ResController.Ins.pfbGalleryView).GetComponent<ViewBase>();
            ViewController.PushView(ctrl);
        }

        public void OnBtnCbRank()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            var ctrl = Instantiate(ResController.Ins.pfbLeaderboardView).GetComponent<ViewBase>();
            ViewController.PushView(ctrl);
        }

        public void OnBtnCbPrivacy()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            // Opens the privacy policy page in the system browser.
            Application.OpenURL("http://privacy.example/policy");
        }

        public void OnBtnCbRestart()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            Pop();
            // Restart pops the menu, broadcasts GAME_OVER and then stops background music, in that
            // order.
            Messenger.Broadcast(MessageDef.GAME_OVER);
            AudioController.Ins.StopBackgroundMusic();
        }

        public void OnBtnCbClose()
        {
            AudioController.Ins.PlayOneShot(ResController.Ins.adClick);
            Pop();
            // Close pops the menu and broadcasts PAUSE_GAME with false.
            Messenger<bool>.Broadcast(MessageDef.PAUSE_GAME, false);
        }

        public void OnBtnCbToggleMusic()
        {
            _musicOn = !_musicOn;
            // AudioListener.volume silences every sound, click effects included, not only the
            // background music.
            AudioListener.volume = _musicOn ? 1 : 0;
            SetMusicSwitch(_musicOn);
        }
    }
}
