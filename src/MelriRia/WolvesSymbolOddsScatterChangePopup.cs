/*
 * Shows a pick-one popup. It scales in with a howl, blizzard particles and a blizzard loop that is
 * stopped after five seconds, then waits for a button click. The clicked button shows the
 * server-chosen symbol from Construct; each other button shows a shuffled leftover symbol, dims,
 * and then explodes. The chosen symbol slides to the centre, the popup shrinks away, and after a
 * short wait the completion callback runs and the popup destroys itself. Construct also turns on
 * the 5, 10 or 15 spins label that matches the win amount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

namespace MelriRia
{
    public class WolvesSymbolOddsScatterChangePopup : MonoBehaviour, IScatterWinScreen
    {
        /// <summary>
        /// Read in Awake to build the pool of symbol numbers 1 through itemCount, so any change
        /// must be made before Awake runs.
        /// </summary>
        public int itemCount = 8;

        public List<tk2dUIItem> buttons;
        
        public SpriteRenderer spins15;
        public SpriteRenderer spins10;
        public SpriteRenderer spins5;
        public ParticleSystem explosion;

        public GameObject icewindLTR;
        public GameObject icewindRTL;

        private GameObject icewindLTRClone;
        private GameObject icewindRTLClone;
        private AudioSource blizardLoopSource;

        public AudioClip blizardLoop;
        public AudioClip explotionSound;
        public AudioClip winSound;
        public AudioClip howlSound;

        public GameObject center;

        private Action onComplete;
        private int selectedSymbolIndex;
        /// <summary>
        /// This pool supplies symbols for the unpicked buttons; Construct removes the chosen symbol
        /// from it.
        /// </summary>
        private List<int> availableItems;
        private SymbolOddsScatterChangeSideExperienceResultData data;

        private void Awake()
        {
            availableItems = new List<int>();

            for (int i = 1; i <= itemCount; i++)
            {
                availableItems.Add(i); // Initizialize the list with values form 1 to 8
            }

            foreach (var button in buttons)
            {
                button.OnClickUIItem += setSelectedSymbol;
            }

            // The popup starts flat at zero X and Y scale, and Start tweens it to full size over
            // half a second.
            transform.localScale = new Vector3(0, 0, 1f);
        }

		private void Start()
		{
			SoundManager.sharedManager().playEffectFromClip(howlSound);
            
            GoTween tween1 = transform.scaleTo(0.5f, Vector3.one);
            Go.addTween(tween1);
            
            icewindLTRClone = (GameObject)GameObject.Instantiate (icewindLTR);
			icewindRTLClone = (GameObject)GameObject.Instantiate (icewindRTL);
			icewindLTRClone.GetComponent<ParticleSystem> ().Play ();
			icewindRTLClone.GetComponent<ParticleSystem> ().Play ();
			blizardLoopSource = SoundManager.sharedManager().playEffectFromClip(blizardLoop);
			Destroy (icewindLTRClone.gameObject, 5);
			Destroy (icewindRTLClone.gameObject, 5);
			// Five seconds matches the delayed destruction of both icewind clones, so the loop
			// sound ends with the particles.
			Invoke ("stopBlizzardSound", 5f);
        }

		private void stopBlizzardSound()
		{
			SoundManager.sharedManager().StopEffect(blizardLoopSource);
		}

        private void setSelectedSymbol(tk2dUIItem symbol)
        {
            // To avoid some mistake at clicking the buttons, unsuscribing all on click listeners
            foreach (var button in buttons)
            {
                // Removing every listener after the first click means only one selection sequence
                // can ever start.
                button.OnClickUIItem -= setSelectedSymbol;
            }
            StartCoroutine(starter(symbol));
        }

        IEnumerator starter(tk2dUIItem symbol)
        {
            yield return StartCoroutine(runSelectAnimation(symbol));
        }

        private IEnumerator runSelectAnimation(tk2dUIItem selectedButton)
        {
            tk2dSprite sprite = selectedButton.gameObject.GetComponent<tk2dSprite>();
            // The sprite name is built from the chosen symbol number; for example, 3 gives
            // "item_03".
            sprite.SetSprite("item_0" + selectedSymbolIndex.ToString());

            ShuffleList();
            int itemIndex = 0;
            for (int i = 0; i < buttons.Count; i++)
            {
                if (selectedButton != buttons[i])
                {
                    tk2dSprite spriteButton = buttons[i].gameObject.GetComponent<tk2dSprite>();
                    // With 8 items and symbol 3 removed, 7 shuffled values remain for the 7 other
                    // buttons, so each gets a distinct symbol. The modulo wraps around if there
                    // are more buttons than values.
                    spriteButton.SetSprite("item_0" + availableItems[itemIndex % availableItems.Count].ToString());
                    itemIndex++;
                    Color spriteColor = spriteButton.color;

                    // Dims each unpicked button to 0.3 alpha, one every 0.2 seconds.
                    spriteButton.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 0.3f);
                    yield return new WaitForSeconds(0.2f);
                }
            }

            yield return new WaitForSeconds(1);
            for (int i = 0; i < buttons.Count; i++)
            {
                if (selectedButton != buttons[i])
                {
					// Explosions follow 0.1 seconds apart; each places a particle clone at the
					// button, plays the sound and destroys the button.
					yield return new WaitForSeconds(0.1f);
                    ParticleSystem boomClone = (ParticleSystem)GameObject.Instantiate(explosion);
                    boomClone.transform.position = buttons[i].gameObject.transform.position;
                    boomClone.Play();
					SoundManager.sharedManager().playEffectFromClip(explotionSound);

                    Destroy(buttons[i].gameObject);
                }
            }

            GoTween moveSelectedSymbolToCenter = selectedButton.gameObject.transform.localPositionTo(2f, center.gameObject.transform.localPosition);
            GoTween scaleSelectedSymbol = selectedButton.gameObject.transform.scaleTo(2f, new Vector3(selectedButton.gameObject.transform.localScale.x + 0.4f, selectedButton.gameObject.transform.localScale.y + 0.4f, selectedButton.gameObject.transform.localScale.z));
			
            GoTween scaleScreenToZero = gameObject.transform.scaleTo(0.5f, new Vector3(0, 0, gameObject.transform.localScale.z));

            // The chain moves the chosen symbol to the centre over two seconds, holds for two
            // seconds, then shrinks the whole popup to zero over half a second.
            GoTweenChain chain = new GoTweenChain();
            chain.append(moveSelectedSymbolToCenter);
            chain.appendDelay(2f);
            chain.append(scaleScreenToZero);
			// The handler is attached to the final tween of the chain, so finish starts only after
			// the popup has shrunk away.
			scaleScreenToZero.setOnCompleteHandler(
				(AbstractGoTween tween2) => {
					StartCoroutine(finish ());
				}


				);
			SoundManager.sharedManager().playEffectFromClip(winSound);
			chain.play();


        }
		private IEnumerator finish()
		{
			yield return new WaitForSeconds (0.1f);
			// The callback, the spin-sound crossfade and the destruction of the popup all happen
			// only when Construct supplied a callback.
			if (onComplete != null)
			{
				onComplete ();
                SoundManager.sharedManager().crossInSpinSound();
                Destroy(gameObject);
				
			}
		}

        private void ShuffleList()
        {
            // Swaps each slot with a random slot from i to the end of the list; the upper bound of
            // the integer Random.Range is exclusive, so every ordering is equally likely.
            for (int i = 0; i < availableItems.Count; i++)
            {
                int temp = availableItems[i];
                int randomIndex = UnityEngine.Random.Range(i, availableItems.Count);
                availableItems[i] = availableItems[randomIndex];
                availableItems[randomIndex] = temp;
            }
        }

        public void Construct(MachineSettings machineSettings, IWin win, Action onComplete)
        {
            //Find the wolves side experience data we received back from the server.
            foreach (ISideExperienceResultData item in win.SideExperienceResultData)
            {
                if (item.type == SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE)
                {
                    data = (SymbolOddsScatterChangeSideExperienceResultData)item;

                    // A win amount of 5, 10 or 15 turns on the matching spins label; any other
                    // amount leaves all three hidden.
                    switch (win.getWinAmount())
                    {
                        case 5:
                            spins5.gameObject.SetActive(true);
                            break;
                        case 10:
                            spins10.gameObject.SetActive(true);
                            break;
                        case 15:
                            spins15.gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }

                    selectedSymbolIndex = data.ChosenSymbol;
                    // Removing the chosen number keeps it off the other buttons. The removal
                    // happens once per matching result entry.
                    availableItems.Remove(data.ChosenSymbol);
                }
                
            }
            this.onComplete = onComplete;
        }
    }
}
