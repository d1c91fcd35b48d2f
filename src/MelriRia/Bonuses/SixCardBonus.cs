/*
 * Runs a six-card pick bonus. StartBonus turns the amount to award into a queue of score and AGAIN
 * cards closed by END, and each touched card flips to the next queued result. Every reveal also
 * removes the matching face from possibleResults, so at the end unrevealed cards show what is left
 * of that six-face pool. An AGAIN card resets all cards, refills the pool and starts a shuffle. An
 * END card reveals the rest, shows the score bar and closes the screen, passing the amount given
 * to StartBonus to OnBonusEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses
{
    public class SixCardBonus : AbstractBonus
    {
		private int cardRevealed = 0;
		private int score = 0;
		private int displayedScore = 0;

		/// <summary>
		/// addToScore tweens this property by its name, so renaming it breaks the count-up.
		/// </summary>
		public int displayedScoreProp
		{
			set
			{
				displayedScore = value;
				scoreText.text = Tools.getNumericFormatString(value);
			}
			get
			{
				return displayedScore;
			}
		}

		private Queue<CardData> bonusGameResult;
		/// <summary>
		/// The faces not yet shown; revealAll deals what remains here to the unrevealed cards.
		/// </summary>
		private List<CardData> possibleResults;

		private readonly int LOW_SCORE = 25;

		private readonly int MID_SCORE = 50;

		private readonly int HIGHT_SCORE = 75;

		private readonly int BEST_SCORE = 125;

		private readonly int NUMBER_OF_CARDS_ON_SCREEN = 6;

		public List<Sprite> cardSprites;

		private List<AbstractGameCard> cardsList;
		
		public AudioClip bgMusic;

		private Screen screen;

		public tk2dTextMesh scoreText;

		public Action<int> OnBonusEnd;

		public Animator animator;
		
		public GameObject scoreBar;

		private int finalWinAmount;

		/// <summary>
		/// Gathers every child card, gives each the face sprites and subscribes to its touch.
		/// cardsList is what Enable, Disable and redoAll iterate.
		/// </summary>
		private void Start()
		{
			this.screen = this.GetComponent<Screen>();
			this.setPossibleResults();
			SoundManager.sharedManager().crossInBackgroundMusic(this.bgMusic);

			this.cardsList = new List<AbstractGameCard>();

			AbstractGameCard[] cards = this.gameObject.GetComponentsInChildren<AbstractGameCard>();
			this.cardsList.AddRange(cards);

			foreach(AbstractGameCard card in cards)
			{
				card.sprites = this.cardSprites;
				card.onCardTouch += this.onCardTouch;
			}
		}

		private void setPossibleResults()
		{
			this.possibleResults = new List<CardData>();
			this.possibleResults.Add(new CardData(this.LOW_SCORE, CardType.SCORE));
			this.possibleResults.Add(new CardData(this.MID_SCORE, CardType.SCORE));
			this.possibleResults.Add(new CardData(this.HIGHT_SCORE, CardType.SCORE));
			this.possibleResults.Add(new CardData(this.BEST_SCORE, CardType.SCORE));
			this.possibleResults.Add(new CardData(0, CardType.AGAIN));
			this.possibleResults.Add(new CardData(0, CardType.END));
		}

		/// <summary>
		/// Disable runs right after startFlip begins, so all cards are disabled while the flip
		/// plays. The flip callback re-enables them before Redo or End disables them again.
		/// </summary>
		private void onCardTouch(object sender, EventArgs args)
		{
			GameCard card = (GameCard)sender;
			CardData result = this.getNextResult(true);
			this.cardRevealed++;
			Sprite revealSprite = this.getSpriteForResult(result);
			card.wasRevealed = true;
			card.startFlip(result, revealSprite, () => {
				this.Enable();
				// AGAIN and END cards carry 0, so adding their amount leaves the score unchanged.
				int cardScoreAmount = result.winAmount;
				this.addToScore(cardScoreAmount);

				if(result.type == CardType.AGAIN)
				{
					this.Redo();
				}
				else if(result.type == CardType.END)
				{
					this.End();
				}
			});
			this.Disable();
		}

		private void Enable()
		{
			foreach(AbstractGameCard card in this.cardsList)
			{
				card.Enable();
			}
		}

		private void Disable()
		{
			foreach(AbstractGameCard card in this.cardsList)
			{
				card.Disable();
			}
		}

		private void End()
		{
			this.Disable();

            revealAll();
            displayScoreBar();

            StartCoroutine(EndRoutine());
		}

        /// <summary>
        /// Leaves 4.5 s for the reveal flips and the 3-second score bar tween before the screen
        /// closes.
        /// </summary>
        private System.Collections.IEnumerator EndRoutine()
        {
            yield return new WaitForSeconds(4.5f);

            SoundManager.sharedManager().crossInSpinSound();
            this.screen.Close(() => { this.OnBonusEnd(this.finalWinAmount); });
        }

        private void Redo()
		{
			this.Disable();
			StartCoroutine (this.RedoRoutine());
		}

		/// <summary>
		/// Pauses 1 s on the AGAIN card, then plays each card's reset. Each reset callback
		/// decrements cardRevealed, and OnRedoEnd starts once the count drops to zero or below.
		/// </summary>
		private IEnumerator RedoRoutine()
		{
			yield return new WaitForSeconds(1.0f);

			this.redoAll(() => {
				StartCoroutine(this.OnRedoEnd());
			});
		}

		/// <summary>
		/// Refills possibleResults so the next round again has all six faces. The cards stay
		/// disabled until endShuffleAnimation enables them.
		/// </summary>
		private IEnumerator OnRedoEnd()
		{
			foreach(AbstractGameCard card in this.cardsList)
			{
				card.Reset();
			}
			this.setPossibleResults();
			this.Disable();
			this.animator.SetTrigger("startShuffleAnimation");

			yield return null;
		}

		public void endShuffleAnimation()
		{
			this.Enable();
		}

        public void displayScoreBar()
        {
            GoTweenConfig scoreBarConfig = new GoTweenConfig();

            scoreBarConfig.setEaseType(GoEaseType.ExpoInOut);

            // Absolute local position (0, -175, -1). It moves there while scaling to 1.2 over 3 s
            // with expo easing.
            PositionTweenProperty scoreBarPosition = new PositionTweenProperty(new Vector3(0f, -175f, -1f), false, true);

            ScaleTweenProperty scaleScoreBar = new ScaleTweenProperty( new Vector3(1.2f,1.2f,1), false);

            scoreBarConfig.addTweenProperty(scoreBarPosition);
            scoreBarConfig.addTweenProperty(scaleScoreBar);

            GoTween scoreBarTween = new GoTween(scoreBar.transform, 3, scoreBarConfig);
            Go.addTween(scoreBarTween);
        }

		private void redoAll(Action onRevealEnd)
		{
			foreach(AbstractGameCard card in this.cardsList)
			{
				card.displayReset(() => {
					this.cardRevealed--;
					
					if(this.cardRevealed <= 0)
					{
						onRevealEnd();
					}
				});
			}
		}

		/// <summary>
		/// Adds to the real total at once and restarts a 1 s count-up toward it. Killing the
		/// earlier tween first keeps two tweens from driving the same property. For example, adding
		/// 25 and then quickly 50 makes the second tween count from wherever the first stopped up
		/// to 75.
		/// </summary>
		private void addToScore(int score)
		{
			this.score += score;

			Go.killAllTweensWithTarget(this);

			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
			IntTweenProperty prop = new IntTweenProperty("displayedScoreProp", this.score);
			config.addTweenProperty(prop);

			GoTween tween = new GoTween(this, 1.0f, config);
			// Writes the backing field, not the property, so the text is left as the tween last
			// set it.
			tween.setOnCompleteHandler((AbstractGoTween completedTween) => { this.displayedScore = this.score; });
			Go.addTween(tween);
		}

		/// <summary>
		/// With true it deals the next queued result, or END once the queue is empty. With false it
		/// takes the first remaining pool face. Either way the first pool face with the same type
		/// and amount is removed, so revealAll does not deal it again.
		/// </summary>
		private CardData getNextResult(bool takeFromRealResult)
		{
			CardData result;
			if(takeFromRealResult)
			{
				if(this.bonusGameResult.Count > 0)
				{
					result = this.bonusGameResult.Dequeue();
				}
				else
				{
					result = new CardData(0, CardType.END);
				}
			}
			else
			{
				result = this.possibleResults[0];
			}

			CardData data = this.possibleResults.Find(dataO => dataO.type == result.type && dataO.winAmount == result.winAmount);
			this.possibleResults.Remove(data);
			return result;
		}

		/// <summary>
		/// Sprite order is AGAIN, END, then 25, 50, 75 and 125. Any other score amount falls
		/// through to the last sprite.
		/// </summary>
		private Sprite getSpriteForResult(CardData cardData)
		{
			if(cardData.type == CardType.AGAIN)
			{
				return this.cardSprites[0];
			}
			else if(cardData.type == CardType.END)
			{
				return this.cardSprites[1];
			}
			else
			{
				if(cardData.winAmount == this.LOW_SCORE)
				{
					return this.cardSprites[2];
				}
				else if(cardData.winAmount == this.MID_SCORE)
				{
					return this.cardSprites[3];
				}
				else if(cardData.winAmount == this.HIGHT_SCORE)
				{
					return this.cardSprites[4];
				}
				else
				{
					return this.cardSprites[5];
				}
			}
		}

		public void revealAll()
		{
			foreach(GameCard card in this.cardsList)
			{
				if(!card.wasRevealed)
				{
					card.startFlip(null, this.getSpriteForResult(this.getNextResult(false)), null);
				}
			}
		}

		/// <summary>
		/// Passes scoreAmount and the four card values to the generator. Score entries become SCORE
		/// cards and AGAIN enum entries become AGAIN cards, in order; other entries are dropped.
		/// </summary>
		public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
		{
			this.finalWinAmount = scoreAmount;
			this.OnBonusEnd = onBonusEnd;
			this.cardRevealed = 0;
			Debug.Log("Display bonus score:" + scoreAmount);
			UnlimitedLengthWithInventoryBonusResultsGenerator gen = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);

			List<int> possibleBonusResults = new List<int>();
			possibleBonusResults.Add(LOW_SCORE);
			possibleBonusResults.Add(MID_SCORE);
			possibleBonusResults.Add(HIGHT_SCORE);
			possibleBonusResults.Add(BEST_SCORE);

			List<BonusResultEntry> results = gen.GenerateBonusResult(scoreAmount, possibleBonusResults);

			Queue<CardData> queue = new Queue<CardData>();
			for(int i = 0; i < results.Count; i ++)
			{
				BonusResultEntry entry = results[i];

				if(entry.EntryType == BonusEntryType.ScoreInSlotBonus)
				{
					queue.Enqueue(new CardData((int)entry.EntryValue, CardType.SCORE));
				}
				else if (entry.EntryType == BonusEntryType.EnumValue && (int)entry.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
				{
					queue.Enqueue(new CardData(0, CardType.AGAIN));
				}
			}

			// Enqueued after the loop, so the sequence closes with END whatever the generator
			// returns.
			queue.Enqueue(new CardData(0, CardType.END));

			this.StartGameWithResult(queue);
		}

		public void StartGameWithResult(Queue<CardData> bonusGameResult)
		{
			this.bonusGameResult = bonusGameResult;
		}
	}
}
