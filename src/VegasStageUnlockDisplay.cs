/*
 * Popup offering a newly unlocked machine. Init stores the machine name and the download, play and
 * close callbacks, and Start uses the name as the sprite, slides the popup down and starts a
 * five-second timer. Download notifications switch the popup between the download button, a
 * progress bar and the play button. disableButtons closes the popup once the timer has run and no
 * download is active; otherwise it greys out play. close slides the popup up, calls the close
 * callback and destroys it.
 */
using MelriRia;
using UnityEngine;

public sealed class VegasStageUnlockDisplay : AbstractQueuedSmallStageUnlockDisplay
{
    [SerializeField]
    GameObject m_Container;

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
    private AudioClip m_EnterSound;

    [SerializeField]
    private AudioClip m_DownloadCompleteSound;

    string m_Machine;
    /// <summary>
    /// Blocks closing through disableButtons until five seconds after Start, and again after a
    /// completed download.
    /// </summary>
    bool m_CloseTimerIsDone = false;
    bool m_InDownload = false;

    System.Action m_StageDownload;
    System.Action m_StagePlay;
    System.Action m_OnClose;

    #region Class Properties

    /// <summary>
    /// Set only by Init, so Init must run before Start uses it as the sprite name.
    /// </summary>
    [HideInInspector]
    override public string machine
    {
        get
        {
            return m_Machine;
        }
    }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        m_DownloadProgressContainer.SetActive(false);
        m_PlayBtn.gameObject.SetActive(false);
        m_DownloadBtn.gameObject.SetActive(true);

        m_PlayBtn.OnClick += onPlayClick;
        m_DownloadBtn.OnClick += onDownloadClick;

        m_DownloadText = m_DownloadTextObject.GetComponent<ITextComponent>();
    }

    private void Start()
    {
        m_MachineSprite.SetSprite(machine);

        // With relative set, the tween starts 150 units above the container's rest position and
        // eases down to it.
        Go.@from(m_Container.transform, .3f, new GoTweenConfig().setEaseType(GoEaseType.CubicIn).localPosition(Vector3.up * 150, true));

        SoundManager.sharedManager().playEffect(m_EnterSound);

        StartCoroutine(Tools.waitRoutine(5f, () =>
        {
            m_CloseTimerIsDone = true;
        }));
    }

    #endregion

    #region IStageUnlockDisplay

    override public void Init(string machine, System.Action stageDownload, System.Action stagePlay, System.Action onClose)
    {
        m_Machine = machine;
        m_StageDownload = stageDownload;
        m_StagePlay = stagePlay;

        m_OnClose = onClose;
    }

    #endregion

    void close()
    {
        m_PlayBtn.enabled = false;
        m_DownloadBtn.enabled = false;
        // Both buttons are disabled first, so no download or play callback fires during the
        // slide-out. m_OnClose must be set by Init.
        var menuClose = Go.to(m_Container.transform, .3f, new GoTweenConfig().localPosition(Vector3.up * 150, true).setEaseType(GoEaseType.CubicOut).onComplete(_t =>
        {
            m_OnClose();
            Destroy(gameObject);
        }));
    }

    #region Event Methods


    void onPlayClick()
    {
        m_StagePlay();
    }

    void onDownloadClick()
    {
        m_StageDownload();
    }

    #endregion

    #region Download Presentation

    public override void onStageDownloadStarted()
    {
        m_DownloadProgressContainer.SetActive(true);
        m_PlayBtn.gameObject.SetActive(false);
        m_DownloadBtn.gameObject.SetActive(false);

        // clipTopRight.x sets the visible width of the fill. Progress 0.37 shows 37% of the bar
        // and "37%".
        m_DownloadProgressFill.clipTopRight = new Vector2(0, 1);
        m_DownloadText.text = "0%";

        m_InDownload = true;
    }

    public override void onDownloadProgressChange(float progress)
    {
        m_DownloadProgressFill.clipTopRight = new Vector2(progress, 1);

        m_DownloadText.text = ((int)(progress * 100)).ToString() + "%";
    }

    public override void enableButtons()
    {
        m_PlayBtn.GetComponent<tk2dSprite>().color = Color.white;
        m_PlayBtn.enabled = true;
    }

    public override void disableButtons()
    {
        // Closes only when the timer is done and no download is running. Otherwise the play button
        // is just greyed out and disabled.
        if (m_CloseTimerIsDone && !m_InDownload)
        {
            close();
            return;
        }

        m_PlayBtn.GetComponent<tk2dSprite>().color = Color.gray;
        m_PlayBtn.enabled = false;
    }

    public override void onDownloadFailed()
    {
        m_InDownload = false;
        m_DownloadBtn.gameObject.SetActive(true);
        m_DownloadProgressContainer.SetActive(false);
        m_PlayBtn.gameObject.SetActive(false);

        // After restoring the download button, a failure closes the popup at once.
        close();
    }

    public override void onDownloadCompleted()
    {
        m_InDownload = false;
        // Restarting the timer keeps the new play button up for at least five seconds before
        // disableButtons can close the popup.
        m_CloseTimerIsDone = false;

        StartCoroutine(Tools.waitRoutine(5f, () =>
        {
            m_CloseTimerIsDone = true;
        }));

        SoundManager.sharedManager().playEffect(m_DownloadCompleteSound);
        m_PlayBtn.gameObject.SetActive(true);
        m_DownloadBtn.gameObject.SetActive(false);
        m_DownloadProgressContainer.SetActive(false);
    }

    #endregion
}
