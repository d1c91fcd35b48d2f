/*
 * Animates one falling coin. It tweens to a target position, optionally spinning its sprite, and
 * on arrival swaps the sprite for a floating "+amount" label, stops its particles, plays its clip
 * and reports the amount through onDisplayWin. The label then rises and fades, and the coin
 * destroys itself one second after the rise ends. The completion handler reads the amount and the
 * clip, so SetAmount and SetAudioClip must be called before the move finishes.
 */
using System;
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class CoinRainCoin : MonoBehaviour
    {
        public ParticleSystem particles;
        public TextMeshPro textObject;
        public GameObject sprite;
        public Action<long> onDisplayWin;

        private long winAmount;
        private AudioClip clip;
        public bool shouldFallingCoinRotate = true;

        void Start()
        {
            textObject.gameObject.SetActive(false);
            sprite.SetActive(true);
        }
		
        public void SetAudioClip(AudioClip clip)
        {
            this.clip = clip;
        }

        public void SetSpriteSize(float Size)
        {
            sprite.transform.localScale = Vector3.one * Size;
        }

        public void SetAmount(long amount, Color color)
        {
            winAmount = amount;
            // The label gets a leading plus sign on the formatted amount, and the raw amount is
            // kept for onDisplayWin.
            textObject.text = "+" + Tools.getNumericFormatString(amount);
            textObject.color = color;
        }

        public void MoveTo(Vector3 position)
        {
            GoTweenFlow flow = new GoTweenFlow();

            if(shouldFallingCoinRotate)
            {
                // Random.value lies in [0, 1], so the target z angle 180 - 360 * value falls
                // between -180 and 180 degrees, reached over the same 1.5 seconds as the fall.
                flow.insert(0, sprite.transform.localRotationTo(1.5f, new Vector3(0, 0, 180 - 360 * UnityEngine.Random.value), true));
            }
            flow.insert(0, transform.positionTo(1.5f, position));
            flow.setOnCompleteHandler((tween) => 
            { 
                // onDisplayWin may be unset, so it is checked before being called.
                if (onDisplayWin != null) onDisplayWin(winAmount);

                GoTweenFlow flow2 = new GoTweenFlow();
                // The label makes a relative move 50 units up over one second while fading. When
                // the move completes, Destroy with a one-second delay removes the whole coin.
                GoTween tween2 = textObject.transform.positionTo(1, new Vector3(0, 50), true);
                tween2.setOnCompleteHandler((tween3) => { Destroy(gameObject, 1); });
                flow2.insert(0, tween2);
                flow2.insert(0, textObject.Fade(1, 0));
                flow2.play();

                particles.Stop();
                textObject.gameObject.SetActive(true);
                sprite.SetActive(false);
                SoundManager.sharedManager().playEffect(clip);
            });
            flow.play();
        }
    }
}
