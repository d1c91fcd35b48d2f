/*
 * Switches the table, reel board, dashboard and ways-sign sprites to free-spin versions and back.
 * Awake records each renderer's current sprite so RestoreBackground can put it back, so
 * ChangeBackground must not run before Awake. The table and board renderers come from children
 * named bg_table and bg_board. Both dashboards are optional and skipped when unassigned, while
 * both ways signs and both children are required.
 */
using UnityEngine;
namespace MelriRia
{
    public class RhinoFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        public Sprite backgroundImageToPut;
        Sprite originalBackgroundSprite;
        SpriteRenderer backgroundChildSpriteRenderer;


        public SpriteRenderer leftWaysSign;
        public SpriteRenderer rightWaysSign;
        public Sprite leftWaysSprite;
        public Sprite rightWaysSprite;
        Sprite originaLeftWaysSprite;
        Sprite originalRightWaysSprite;
        public SpriteRenderer upperDashboard;
        public Sprite upperDashBoardSprite;
        Sprite originalUpperDashboardSprite;
        public SpriteRenderer bottomDashboard;
        public Sprite bottomDashboardSprite;
        Sprite originalBottomDashboardSprite;
        public Sprite reelsBackgroundToPut;
        Sprite originalReelsBackground;
        SpriteRenderer reelsBackgroundChildspriteRenderer;
        void Awake()
        {
            backgroundChildSpriteRenderer = transform.FindChild("bg_table").GetComponent<SpriteRenderer>();
            originalBackgroundSprite = backgroundChildSpriteRenderer.sprite;

            reelsBackgroundChildspriteRenderer = transform.FindChild("bg_board").GetComponent<SpriteRenderer>();
            originalReelsBackground = reelsBackgroundChildspriteRenderer.sprite;

            // Originals for the dashboards are captured only when those renderers are assigned.
            // The same null checks guard both swaps, so a missing dashboard is never touched.
            if (bottomDashboard != null)
            {
                originalBottomDashboardSprite = bottomDashboard.sprite;
            }
            if (upperDashboard != null)
            {
                originalUpperDashboardSprite = upperDashboard.sprite;
            }

            // The ways signs must be assigned: they are read without a null check here and in both
            // swaps.
            originaLeftWaysSprite = leftWaysSign.sprite;
            originalRightWaysSprite = rightWaysSign.sprite;
        }
        public void ChangeBackground()
        {
            // A replacement sprite left empty in the inspector leaves its renderer showing no
            // sprite.
            backgroundChildSpriteRenderer.sprite = backgroundImageToPut;
            reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;
            if (upperDashboard != null)
            {
                upperDashboard.sprite = upperDashBoardSprite;
            }
            if (bottomDashboard != null)
            {
                bottomDashboard.sprite = bottomDashboardSprite;
            }
            leftWaysSign.sprite = leftWaysSprite;
            rightWaysSign.sprite = rightWaysSprite;
        }
        public void RestoreBackground()
        {
            backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;
            if (upperDashboard != null)
            {
                upperDashboard.sprite = originalUpperDashboardSprite;
            }
            if (bottomDashboard != null)
            {
                bottomDashboard.sprite = originalBottomDashboardSprite;
            }
            leftWaysSign.sprite = originaLeftWaysSprite;
            rightWaysSign.sprite = originalRightWaysSprite;
        }

    }
}
