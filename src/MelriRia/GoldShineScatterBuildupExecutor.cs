/*
 * Scatter buildup effect that places a gold frame sprite at the centre of a reel's viewport and
 * fades it in. The next StopPreviousBuildups fades out and destroys the frame most recently
 * started. Only that latest frame is tracked. Init only stores the LineDrawer.
 */
using UnityEngine;

namespace MelriRia
{
    public class GoldShineScatterBuildupExecutor : MonoBehaviour, IScatterBuildupExecutor
    {
        LineDrawer lineDrawer;
        public GameObject goldFrameObjectPrefab;
        GameObject goldFrameObject;
        SpriteRenderer goldFrameRenderer;
        SpriteRenderer previousGoldFrameSpriteRenderer;
        GameObject previousGoldFrameObject;

        public void StopPreviousBuildups()
        {
            // Unity's null check also holds for a destroyed object, so calling this again after
            // the frame is gone does nothing.
            if (previousGoldFrameObject != null)
            {
                // Fades to 0 over 0.75 seconds, and destruction waits 1 second, so the fade has
                // ended by then.
                GoTween fadeTween = previousGoldFrameSpriteRenderer.FadeUUShader(0.75f, 0);
                Go.addTween(fadeTween);
                Destroy(previousGoldFrameObject, 1);
            }
        }

        public void StartScatterBuildup(Reel reel, int scatterStage, float duration)
        {
            Bounds viewportBounds = reel.getViewportBounds();
            Vector3 viewportCenter = viewportBounds.center;

            // Object here is UnityEngine.Object.
            goldFrameObject = Object.Instantiate(goldFrameObjectPrefab);
            goldFrameObject.transform.position = viewportCenter;
            goldFrameRenderer = goldFrameObject.GetComponent<SpriteRenderer>();
            // Fades to full opacity over 0.2 seconds.
            GoTween fadeTween = goldFrameRenderer.FadeUUShader(0.2f, 1);
            Go.addTween(fadeTween);

            // Overwrites the tracked frame, so if StartScatterBuildup runs twice before a stop,
            // only the second frame is faded and destroyed by StopPreviousBuildups.
            previousGoldFrameObject = goldFrameObject;
            previousGoldFrameSpriteRenderer = goldFrameRenderer;
        }

        public void Init(MachineSettings settings, LineDrawer m_LineDrawer)
        {
            lineDrawer = m_LineDrawer;
        }
    }
}
