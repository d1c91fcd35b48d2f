/*
 * Floating reward label. On Start it rises by m_YOffset and scales to scaleVector over
 * TWEEN_DURATION while the text fades to zero alpha in the same time. When the move/scale tween
 * completes, its GameObject is destroyed.
 */
using UnityEngine;
using SmartLocalization;
using TMPro;

namespace MelriRia
{
    public class BunnyHopRewardAnimation : MonoBehaviour
    {
        public TextMeshPro m_Reward;
        public float m_YOffset;
        public float TWEEN_DURATION = 1f;
        public Vector3 scaleVector = new Vector3(1.2f, 1.5f, 1f);

        // Use this for initialization
        void Start()
        {
            playTweenAniamtion();
        }

        private void playTweenAniamtion()
        {
            Vector3 newPosition = new Vector3(transform.position.x, transform.position.y + m_YOffset, transform.position.z);
            var positionProp = new PositionTweenProperty(newPosition);
            var scaleProp = new ScaleTweenProperty(scaleVector);

            GoTween fadeTween = m_Reward.Fade(TWEEN_DURATION, 0f);

            var config = new GoTweenConfig();
            config.addTweenProperty(positionProp);
            config.addTweenProperty(scaleProp);
            var tween = new GoTween(transform, TWEEN_DURATION, config);
            // The position and scale tween and the fade run together. With the default 1 s both
            // end at the same moment.
            Go.addTween(tween);

            Go.addTween(fadeTween);
            // Destruction is tied to the move/scale tween only, which lasts as long as the fade.
            tween.setOnCompleteHandler((tween2) =>
            {
                Destroy(gameObject);
            });
        }
    }
}
