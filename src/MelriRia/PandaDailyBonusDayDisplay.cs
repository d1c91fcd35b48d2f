/*
 * Shows one day marker as either a plain or a highlighted sprite, switching instantly or by fading
 * the highlighted sprite over a given duration with a GoKit tween. Awake hides the highlight, so
 * every marker starts out plain.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaDailyBonusDayDisplay : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer m_HighlightedDaySprite;
        [SerializeField]
        private SpriteRenderer m_DaySprite;

        private void Awake()
        {
            m_HighlightedDaySprite.gameObject.SetActive(false);
        }

        public void ChangeDayStatus(bool isHighLighted)
        {
            m_HighlightedDaySprite.gameObject.SetActive(isHighLighted);
            m_DaySprite.gameObject.gameObject.SetActive(!isHighLighted);
        }

        public void ChangeDayStatusAnimation(bool toHighLight, float duration)
        {
            // Both sprites stay visible during the fade so the highlight blends over the plain
            // sprite; the tween's completion handler then hides whichever sprite should end up
            // hidden.
            m_HighlightedDaySprite.gameObject.SetActive(true);
            m_DaySprite.gameObject.gameObject.SetActive(true);

            if (toHighLight == true)
            {
                // Alpha is reset to 0 first, so the fade to 1 always starts from transparent even
                // if the highlight was left opaque; the fade-out in the other branch starts from
                // whatever alpha the sprite currently has.
                m_HighlightedDaySprite.color = new Color(m_HighlightedDaySprite.color.r, m_HighlightedDaySprite.color.g, m_HighlightedDaySprite.color.b, 0);

                GoTween tween = GoKitExtensions.Fade(m_HighlightedDaySprite, duration, 1f);
                tween.setOnCompleteHandler(delegate(AbstractGoTween t)
                {
                    m_DaySprite.gameObject.SetActive(false);
                });
                Go.addTween(tween);
            }
            else
            {
                GoTween tween = GoKitExtensions.Fade(m_HighlightedDaySprite, duration, 0f);
                tween.setOnCompleteHandler(delegate(AbstractGoTween t)
                {
                    m_HighlightedDaySprite.gameObject.SetActive(false);
                });
                Go.addTween(tween);
            }
        }
    }
}
