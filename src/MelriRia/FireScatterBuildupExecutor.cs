/*
 * Scatter buildup effect that traces an animated fire line once around the rectangle of a reel's
 * viewport. It uses the LineDrawer given in Init; starting or stopping before Init leaves the
 * field null.
 */
using UnityEngine;

namespace MelriRia
{
    public class FireScatterBuildupExecutor : MonoBehaviour, IScatterBuildupExecutor
    {
        LineDrawer lineDrawer;
        public void StopPreviousBuildups()
        {
            // Stops whatever square animation the shared drawer is playing, not only one started
            // here.
            lineDrawer.stopSquareAnimation();
        }

        public void StartScatterBuildup(Reel reel, int scatterStage, float duration)
        {
            // The corners come from the bounds centre plus or minus its extents.
            Bounds viewportBounds = reel.getViewportBounds();

            Vector3 viewportCenter = viewportBounds.center;
            Vector3 viewportHalfBounds = viewportBounds.extents;
            // Example: a centre of (0,0,10) with extents (1,2,0) gives a top-left of (-1,2,5);
            // every corner is at the centre's z minus 5.
            Vector3 topLeft = new Vector3(viewportCenter.x - viewportHalfBounds.x, viewportCenter.y + viewportHalfBounds.y, viewportCenter.z - 5);
            Vector3 topRight = new Vector3(viewportCenter.x + viewportHalfBounds.x, viewportCenter.y + viewportHalfBounds.y, viewportCenter.z - 5);
            Vector3 bottomRight = new Vector3(viewportCenter.x + viewportHalfBounds.x, viewportCenter.y - viewportHalfBounds.y, viewportCenter.z - 5);
            Vector3 bottomLeft = new Vector3(viewportCenter.x - viewportHalfBounds.x, viewportCenter.y - viewportHalfBounds.y, viewportCenter.z - 5);

            // One pass, with no ping-pong reversal.
            int loops = 1;
            bool pingPongLoop = false;

            // Corners are passed in the order bottom-left, top-left, top-right, bottom-right.
            lineDrawer.startSquareAnimation(bottomLeft, topLeft, topRight, bottomRight, duration, loops, pingPongLoop, FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP);
        }

        public void Init(MachineSettings settings, LineDrawer m_LineDrawer)
        {
            lineDrawer = m_LineDrawer;
        }
    }
}
