/*
 * Presents one unlockable machine with download, play and close buttons and a download progress
 * bar. The owner passes the machine name and three callbacks through Init, then drives the
 * download view through the public notification methods. Starting a download hides both action
 * buttons and shows the bar, progress updates the fill and percent text, and completion shows
 * play. Closing disables every button, tweens the display upward, then calls the close callback
 * and destroys the object.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class RetroStageUnlockDisplay : MonoBehaviour
    {

        [SerializeField]
        tk2dUIItem m_PlayBtn;

        [SerializeField]
        tk2dUIItem m_CloseBtn;

        [SerializeField]
        tk2dUIItem m_DownloadBtn;

        [SerializeField]
        GameObject m_DownloadProgressContainer;

        [SerializeField]
        tk2dClippedSprite m_DownloadProgressFill;

        [SerializeField]
        tk2dSprite m_MachineSprite;

        [SerializeField]
        GameObject m_DownloadTextObject;
        ITextComponent m_DownloadText;

        [SerializeField]
        AudioClip m_EnterSound;

        [SerializeField]
        AudioClip m_DownloadCompleteSound;

        [HideInInspector]
        public string machine;

        /// <summary>
        /// Set five seconds after Start; from then on a disable request closes the display instead
        /// of greying out play.
        /// </summary>
        bool m_CloseOnDisable = false;

        Action m_StageDownload;
        Action m_StagePlay;
        Action m_OnClose;

        void Awake()
        {
            // Starting layout: only the download button is visible, and play appears after a
            // completed download.
            m_DownloadProgressContainer.SetActive(false);
            m_PlayBtn.gameObject.SetActive(false);
            m_DownloadBtn.gameObject.SetActive(true);
            m_PlayBtn.OnClick += onPlayClick;
            m_DownloadBtn.OnClick += onDownloadClick;
            m_CloseBtn.OnClick += onCloseClick;
            // The text component is looked up on a separate object, so that object must carry an
            // ITextComponent.
            m_DownloadText = m_DownloadTextObject.GetComponent<ITextComponent>();
        }

        // Use this for initialization
        void Start()
        {
            // The machine name doubles as the sprite name, so Init must run before Start.
            m_MachineSprite.SetSprite(machine);

            // Animate our self in!
            Go.from(transform, 0.3f, new GoTweenConfig().setEaseType(GoEaseType.SineOut).position(Vector3.up * 200, true));

            // Play Entry SFX
            SoundManager.sharedManager().playEffect(m_EnterSound, null);

            // After 5 sec, disabling the buttons closes the display instead of greying them out
            StartCoroutine(
                Tools.waitRoutine(
                    5f, 
                    () => {
                        m_CloseOnDisable = true;
                    }
                )
            );
        }

        public void Init(string machine, Action stageDownload, Action stagePlay, Action onClose)
        {
            this.machine = machine;
            m_StageDownload = stageDownload;
            m_StagePlay = stagePlay;
            m_OnClose = onClose;
        }

        void close()
        {
            // Disable Buttons
            m_PlayBtn.enabled = false;
            // All three buttons are turned off before the exit tween so no further click can start
            // another close, play or download during it.
            m_DownloadBtn.enabled = false;
            m_CloseBtn.enabled = false;

            // Animate so we can close!
            Go.to(transform, 0.3f, new GoTweenConfig().position(Vector3.up * 200, true).setEaseType(GoEaseType.SineIn).onComplete((_t) => {
                // The owner is notified only after the exit tween ends, so the next display
                // appears after this one is gone; Destroy follows the callback.
                m_OnClose();
                GameObject.Destroy(gameObject);
            }));
        }

        void onCloseClick()
        {
            close();
        }

        void onPlayClick()
        {
            m_StagePlay();
        }

        void onDownloadClick()
        {
            m_StageDownload();
        }






        //
        // NOTES:
        // The following methods will be triggered from our parent owner!!
        //

        public void onStageDownloadStarted()
        {
            m_DownloadProgressContainer.SetActive(true);
            m_PlayBtn.gameObject.SetActive(false);
            m_DownloadBtn.gameObject.SetActive(false);

            // The fill is clipped from the right, where x = 0 shows none of the bar and x = 1
            // shows all of it.
            m_DownloadProgressFill.clipTopRight = new Vector2(0, 1);
            m_DownloadText.text = "0%";
        }

        public void onDownloadProgressChange(float progress)
        {
            m_DownloadProgressFill.clipTopRight = new Vector2(progress, 1);
            // progress is a 0 to 1 fraction. 0.457 fills 45.7% of the bar, and the text reads
            // "45%" because the cast truncates.
            m_DownloadText.text = ((int)(progress * 100)).ToString() + "%";
        }

        public void enableButtons()
        {
            // Restores the white tint that disableButtons greys out.
            m_PlayBtn.GetComponent<tk2dSprite>().color = Color.white;
            m_PlayBtn.enabled = true;
        }

        public void disableButtons()
        {
            if (m_CloseOnDisable) {
                close();
            } else {
                m_PlayBtn.GetComponent<tk2dSprite>().color = Color.gray;
                m_PlayBtn.enabled = false;
            }
        }

        public void onDownloadCompleted()
        {
            SoundManager.sharedManager().playEffect(m_DownloadCompleteSound, null);
            // Only play stays visible after completion; the progress bar and download button are
            // hidden.
            m_PlayBtn.gameObject.SetActive(true);
            m_DownloadBtn.gameObject.SetActive(false);
            m_DownloadProgressContainer.SetActive(false);
        }

    }
}
