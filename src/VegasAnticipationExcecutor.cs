/*
 * Shows a frame around a reel during scatter anticipation, sized to the reel's viewport bounds and
 * parented to this object. StopPreviousBuildups fades out the current frame and destroys it after
 * 0.25 s, matching the fade length. Init must run before StartScatterBuildup, which reads
 * m_Settings for the optional start sound.
 */
using UnityEngine;

public class VegasAnticipationExcecutor : MonoBehaviour, MelriRia.IScatterBuildupExecutor {

    private MelriRia.MachineSettings m_Settings;

    [SerializeField]
    private VegasAnticipationFrame m_VegasAnticipationFramePrefab;

    private VegasAnticipationFrame m_ActiveAnticipation;

    void Start () {
        
    }
	
    public void StopPreviousBuildups() {
        if (m_ActiveAnticipation) {
            m_ActiveAnticipation.Hide();
            // The delay equals the 0.25 s Hide fade, so the frame is gone only after it has faded
            // out.
            Destroy(m_ActiveAnticipation.gameObject, 0.25f);
        }
    }

    public void StartScatterBuildup(Reel reel, int scatterStage, float duration) {
        Bounds reelBounds = reel.getViewportBounds();
        // Each call replaces the reference with a new frame; the old frame is released only
        // through StopPreviousBuildups.
        m_ActiveAnticipation = (VegasAnticipationFrame)Instantiate(m_VegasAnticipationFramePrefab);
        m_ActiveAnticipation.transform.parent = transform;
        m_ActiveAnticipation.transform.position = reelBounds.center;
        m_ActiveAnticipation.Init(reelBounds.size.y, reelBounds.size.x);
        m_ActiveAnticipation.Show();

        // The start sound plays only on stage 1, only if configured, and only if the clip loads.
        if (scatterStage == 1 && m_Settings.data.scatterBuildupConfiguration.hasAnticipationStartSound) {
            AudioClip clip = ResourceManager.sharedManager.LoadSound(MelriRia.ScatterBuildupConfiguration.AnticipationStartSoundName, m_Settings.MACHINE_TAG);
            if (clip != null) {
                MelriRia.SoundManager.sharedManager().playEffectFromClip(clip);
            }
        }
    }

    public void Init(MelriRia.MachineSettings settings, MelriRia.LineDrawer m_LineDrawer) {
        m_Settings = settings;
    }

    void OnDestroy() {
        // Frees a frame still alive when this object is destroyed.
        if (m_ActiveAnticipation) {
            Destroy(m_ActiveAnticipation.gameObject);
        }
    }
}
