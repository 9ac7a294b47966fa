/*
 * Holds the scene's sprite atlases, view and object prefabs and sound clips, which the other
 * controllers reach through ResController.Ins.
 */
using UnityEngine;
using UnityEngine.U2D;

namespace Sunflower
{
    public class ResController : MonoBehaviour
    {
        public SpriteAtlas mainAtlas;
        public SpriteAtlas menuAndViewAtlas;

        public GameObject pfbPauseMenuView;
        public GameObject pfbGameClearResultView;
        public GameObject pfbGameOverView;
        public GameObject pfbStaffView;
        public GameObject pfbHelpView;
        public GameObject pfbGalleryView;
        public GameObject pfbLeaderboardView;
        public GameObject pfbGalleryViewItem;
        public GameObject pfbHistoryItem;

        public GameObject pfbMonster;
        public GameObject pfbBandBox;

        public AudioClip adClick;
        public AudioClip adFailure;
        public AudioClip adMonsterInvade;
        public AudioClip adMonsterJump;
        public AudioClip adMonsterRecall;
        public AudioClip adMonsterRipe;
        public AudioClip adVictory;

        private static ResController _ins;

        public static ResController Ins
        {
            get
            {
                // If Ins is read before Awake, this searches the scene for the component. Awake
                // then assigns itself, so later reads skip the search.
                if (_ins == null)
                {
                    _ins = FindObjectOfType<ResController>();
                }

                return _ins;
            }
        }

        private void Awake()
        {
            _ins = this;
        }
    }
}
