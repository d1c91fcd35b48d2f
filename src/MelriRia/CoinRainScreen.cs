/*
 * Plays the coin rain: after a short lead-in it spawns one coin per value at a fixed pace, then
 * closes its Screen component and reports the end. Display is called with the coin list and end
 * callback, and it starts a coroutine that consumes the list from the front. Each coin is colored,
 * sized and given a sound by its value type, then flown from a random start point to the end point
 * with the same index. The coin's win reports are passed on to onDisplayWin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class CoinRainScreen : MonoBehaviour
    {
        public GameObject coinPrefab;
        
        private List<CoinRainDisplayer.CoinRainValue> results;

        public AudioClip backgroundSound;
        
        public List<AudioClip> coinSoundClips;

        public List<GameObject> startPositions;

        public List<GameObject> endPositions;

        /// <summary>
        /// Total time over which all coins are spawned, whatever their number.
        /// </summary>
        private const float spawningTimeSec = 10.0f;
        private float spawningFrequency;

        private Action onDisplayEnd;

        private Screen myScreen;
        
        public Action<long> onDisplayWin;

        private Dictionary<CoinRainDisplayer.CoinRainValueType, Color> winColors = new Dictionary<CoinRainDisplayer.CoinRainValueType, Color>()
        {
            { CoinRainDisplayer.CoinRainValueType.SMALL, new Color(0.9490196f, 0.48235294f, 0.8784314f) },
            { CoinRainDisplayer.CoinRainValueType.MIDDLE, new Color(0.88235295f, 0.9254902f, 0.30980393f) },
            { CoinRainDisplayer.CoinRainValueType.BIG, new Color(0.4509804f, 0.9647059f, 0.4117647f) }
        };
        
        private Dictionary<CoinRainDisplayer.CoinRainValueType, float> winSizes = new Dictionary<CoinRainDisplayer.CoinRainValueType, float>()
        {
            { CoinRainDisplayer.CoinRainValueType.SMALL, 0.6f},
            { CoinRainDisplayer.CoinRainValueType.MIDDLE, 0.8f},
            { CoinRainDisplayer.CoinRainValueType.BIG, 1f}
        };


        public void Display(List<CoinRainDisplayer.CoinRainValue> results, Action onDisplayEnd)
        {
            this.results = results;
            this.onDisplayEnd = onDisplayEnd;
            // Spacing between spawns, chosen so the whole list takes spawningTimeSec; 50 coins
            // give 0.2 s. With an empty list this value is infinite but never used, since the loop
            // does not run.
            spawningFrequency = spawningTimeSec / results.Count;
            StartCoroutine(displayCoroutine());
        }

        private IEnumerator displayCoroutine()
        {
            
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundSound);
            yield return new WaitForSeconds(2);
            // Removes each value after spawning it, so the list passed to Display ends up empty.
            while (results.Count != 0)
            {
                CoinRainDisplayer.CoinRainValue result = results[0];
                
                GameObject coinInstance = GameObject.Instantiate(coinPrefab);
                CoinRainCoin coin = coinInstance.GetComponent<CoinRainCoin>();
                coin.onDisplayWin = OnDisplayWin;
                
                Color winColor = winColors[result.valueType];

                
                // The clip is chosen by the enum's integer value, so coinSoundClips needs at least
                // three entries in the order BIG, MIDDLE, SMALL.
                coin.SetAudioClip(coinSoundClips[(int)result.valueType]);
                coin.SetAmount(result.value, winColor);
                coin.SetSpriteSize(winSizes[result.valueType]);

                int randomStart = UnityEngine.Random.Range(0, startPositions.Count);
                GameObject startPosition = startPositions[randomStart];
                coin.transform.position = startPosition.transform.position;
        
                // The end point reuses the start index, so endPositions must have at least as many
                // entries as startPositions, paired by index.
                GameObject endPosition = endPositions[randomStart];
                coin.MoveTo(endPosition.transform.position);
                results.RemoveAt(0);

                yield return new WaitForSeconds(spawningFrequency);
            }

            // myScreen is only read here, after the waits, by which time Start has assigned it.
            // The end callback runs when the close completes, while the spin sound starts right
            // after Close is called.
            yield return new WaitForSeconds(4);
            myScreen.Close(() =>
                           {
                               onDisplayEnd();
                           });
            SoundManager.sharedManager().crossInSpinSound();
        }

        /// <summary>
        /// Relies on onDisplayWin having been set, as CoinRainDisplayer does before calling
        /// Display.
        /// </summary>
        private void OnDisplayWin(long win)
        {
            onDisplayWin(win);
        }

        // Use this for initialization
        void Start()
        {
            myScreen = GetComponent<Screen>();
        }
    }
}
