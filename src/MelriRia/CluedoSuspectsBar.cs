/*
 * Runs the Cluedo suspects bar. Awake starts two endlessly looping light fades, init spawns a cop
 * car at the spin button, and playKillAnimationOnSuspect marks a suspect with an X, pops up a note
 * and then calls back. setSeleted and Reset change suspect sprites found by identifier in the
 * serialized suspects list, and OnDestroy ends the light loops.
 */
namespace MelriRia
{
    using System;
    using System.Collections;
    using UnityEngine;
    using System.Collections.Generic;

    public class CluedoSuspectsBar : MonoBehaviour
    {

        public List<string> suspectIdentifier;
        public List<SpriteRenderer> suspectsSprites;
        public AudioClip m_KillSoundEffect;
        public AudioClip m_Scream;
        public GameObject m_XSign;
        public GameObject m_CopCar;
        public tk2dCameraAnchor suspectsCamera;
        public tk2dCameraAnchor backgroundCamera;
        GameObject m_SpinButton;
        public SpriteRenderer m_Note;
        public SpriteRenderer m_redLight;
        public SpriteRenderer m_blueLight;
        public float lightsSpeed = 0.25f;

        private GoTweenChain tweenChainRed;
        private GoTweenChain tweenChainBlue;

        Dictionary<string, SpriteRenderer> suspectsDict;

        [SerializeField]
        private List<SuspectProperty> suspects;

        public void init(SpinButton spinButton)
        {
            GameObject copCar = Instantiate(m_CopCar) as GameObject;
            copCar.transform.SetParent(transform);
            // The car takes the spin button's position with z lowered by 3, under this bar's
            // transform.
            copCar.transform.position = spinButton.transform.position - new Vector3(0f, 0f, 3f);
        }

        private void Awake()
        {
            suspectsDict = new Dictionary<string, SpriteRenderer>();
            suspectsCamera.AnchorCamera = tk2dCamera.Instance.ScreenCamera;
            backgroundCamera.AnchorCamera = tk2dCamera.Instance.ScreenCamera;
            m_Note.gameObject.transform.localScale = Vector3.zero;

            // suspectIdentifier and suspectsSprites are paired by index, so suspectsSprites needs
            // at least as many entries. A repeated identifier makes Dictionary.Add throw.
            for (int i = 0; i < suspectIdentifier.Count; i++)
            {
                suspectsDict.Add(suspectIdentifier[i], suspectsSprites[i]);
            }
            GoTweenCollectionConfig config = new GoTweenCollectionConfig();
            config.loopType = GoLoopType.PingPong;
            // PingPong with iterations set to -1 makes both chains loop without end, and both
            // chains share this one config object.
            config.iterations = -1;
            tweenChainRed = new GoTweenChain(config);
            tweenChainBlue = new GoTweenChain(config);
            // Red is faded toward 1 and then 0, while blue is faded toward 0 and then 1, so the
            // two lights run out of step.
            tweenChainRed.append(m_redLight.Fade(lightsSpeed, 1f));
            tweenChainRed.append(m_redLight.Fade(lightsSpeed, 0f));

            tweenChainBlue.append(m_blueLight.Fade(lightsSpeed, 0f));
            tweenChainBlue.append(m_blueLight.Fade(lightsSpeed, 1f));

            tweenChainRed.play();
            tweenChainBlue.play();
        }

        public void playKillAnimationOnSuspect(string suspect, Action onComplete)
        {
            StartCoroutine(playKillAnimationOnSuspectCoroutine(suspect, onComplete));
        }

        /// <summary>
        /// This only reactivates the sprites. X signs parented under them and colours set by
        /// setSeleted are left as they are.
        /// </summary>
        public void Reset()
        {
            foreach (SuspectProperty suspectPropery in suspects)
            {
                suspectPropery.sprite.gameObject.SetActive(true);
            }
        }

        private IEnumerator playKillAnimationOnSuspectCoroutine(string suspect, Action onComplete)
        {
            // The scream's second argument is randomised between 0.8 and 1.3 on each kill.
            SoundManager.sharedManager().PlayEffect(m_Scream, 0.8f + UnityEngine.Random.Range(0f, 0.5f));
            SoundManager.sharedManager().playEffect(m_KillSoundEffect, null);
            foreach (SuspectProperty suspectPropery in suspects)
            {
                if (suspectPropery.identifier == suspect)
                {
                    GameObject XSign = Instantiate(m_XSign) as GameObject;
                    // The X sits 1 unit lower in z than the suspect sprite and is parented to it,
                    // so it follows that sprite.
                    XSign.transform.position = suspectPropery.sprite.gameObject.transform.position - new Vector3(0f, 0f, 1f);
                    XSign.transform.SetParent(suspectPropery.sprite.gameObject.transform);
                }
            }

            // The note is hidden at once, grows to full scale from 0.5 s to 1.0 s, is held until
            // the 3.0 s mark, and then shrinks over 0.25 s.
            m_Note.gameObject.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.5f);
            GoTween scaleTween = m_Note.gameObject.transform.scaleTo(0.5f, Vector3.one);
            scaleTween.easeType = GoEaseType.QuadOut;
            Go.addTween(scaleTween);
            yield return new WaitForSeconds(2.5f);
            Go.addTween(m_Note.gameObject.transform.scaleTo(0.25f, Vector3.zero));
            // onComplete runs as soon as the shrink tween is queued, not after it finishes.
            onComplete();
        }

        public void setSeleted(string chosenSuspect)
        {
            foreach (SuspectProperty suspectPropery in suspects)
            {
                if (suspectPropery.identifier == chosenSuspect)
                {
                        // A fully transparent colour hides the chosen suspect while it stays
                        // active, so Reset does not bring it back.
                        suspectPropery.sprite.color = new Color(0,0,0,0);
                }
            }   
        }

        void OnDestroy()
        {
            // The chains loop forever, so they are destroyed along with the bar. The null checks
            // cover a destroy that happens before Awake has created them.
            if(tweenChainRed != null)
            {
                tweenChainRed.destroy();
            }
            if(tweenChainBlue != null)
            {
                tweenChainBlue.destroy();
            }
            
        }

    }

    [Serializable]
    internal class SuspectProperty
    {
        public string identifier;
        public SpriteRenderer sprite;
    }
}
