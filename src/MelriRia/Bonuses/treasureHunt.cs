/*
 * Runs a pick-a-card bonus round. StartBonus has a results generator split the given amount into
 * score and repeat entries, and queues them as TreasureData ending with an END entry. Each card
 * touch takes the next queued result, gives the card a matching sprite and has the card display
 * it; the display callback adds the win to a tweened score and then resets every card (AGAIN) or
 * closes the screen (END). Cards are disabled while a reveal, reset or ending runs. Start must run
 * first, because it collects the child cards and subscribes to their touches.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{
    [RequireComponent(typeof(Screen))]
    public class TreasureHunt : AbstractBonus
    {

        /// <summary>
        /// Called once the screen has closed, with the amount given to StartBonus rather than the
        /// accumulated score.
        /// </summary>
        public Action<int> OnBonusEnd;
        public AudioClip backgroundMusic;
        public AudioClip cashOut;

        public tk2dTextMesh scoreText;
        private int score;
        private int displayedScore;
        /// <summary>
        /// The score tween drives this property by its string name, so each tween step passes
        /// through the setter and refreshes scoreText.
        /// </summary>
        public int displayedScoreProp
        {
            get
            {
                return this.displayedScore;
            }
            set
            {
                this.displayedScore = value;
                scoreText.text = Tools.getNumericFormatString(value);
            }
        }

        public GameObject background;
        private Screen screen;
        /// <summary>
        /// Scripted sequence of reveals, filled by StartGameWithResult; it must be set before the
        /// first touch, because getNextResult reads it.
        /// </summary>
        private Queue<TreasureData> bonusGameResult;
        /// <summary>
        /// Pool of results not yet revealed since the last reset; getNextResult removes each
        /// revealed entry from it.
        /// </summary>
        private List<TreasureData> possibleResults;
        private List<AbstractCard> cardsList;

        public List<Sprite> cardSprites;

        private int finalWinAmount;

        /// <summary>
        /// The four win amounts the generator may use; getSpriteForResult also maps each amount to
        /// a sprite.
        /// </summary>
        private readonly int LOW_SCORE = 25;
        private readonly int MID_SCORE = 50;
        private readonly int HIGHT_SCORE = 75;
        private readonly int BEST_SCORE = 125;
        private readonly int NUMBER_OF_CARDS_ON_SCREEN = 5;

        void Start()
        {
            if (Tools.IS_IPad() && GameConfig.data.APP_ID == "casinoslots")
            {
                background.transform.localScale = new Vector3(background.transform.localScale.x, 1.34f, 0);
            }
            screen = GetComponent<Screen>();
            setPossibleResults();
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
            cardsList = new List<AbstractCard>();
            // Cards are found among this object's children, so the number of cards on screen
            // depends on the scene's hierarchy.
            var cardsOnScene = gameObject.GetComponentsInChildren<AbstractCard>();
            cardsList.AddRange(cardsOnScene);
            foreach (var card in cardsOnScene)
            {
                // Every card shares one sprite list, which must hold at least six sprites for
                // getSpriteForResult.
                card.sprites = cardSprites;
                card.onCardTouch += onCardTouch;
            }
        }

        private void Redo()
        {
            // Disabling first makes touches made during the one-second pause and the reset
            // animations do nothing.
            Disable();
            StartCoroutine(RedoRoutine());
        }

        /// <summary>
        /// Sprite indices run 0 for AGAIN, 1 for END and 2–4 for 25, 50 and 75; any other amount,
        /// such as 125, falls through to index 5.
        /// </summary>
        private Sprite getSpriteForResult(TreasureData treasureData)
        {
            if(treasureData.type == TreasureType.AGAIN)
            {
                return cardSprites[0];
            }else if(treasureData.type == TreasureType.END)
            {
                return cardSprites[1];
            }
            else if(treasureData.winAmount == LOW_SCORE)
            {
                return cardSprites[2];
            }
            else if (treasureData.winAmount == MID_SCORE)
            {
                return cardSprites[3];
            }
            else if (treasureData.winAmount == HIGHT_SCORE)
            {
                return cardSprites[4];
            }
            return cardSprites[5];
        }

        private void redoAll(Action onRevealEnd)
        {
            // Counts down as each card finishes its reset animation; only the last callback runs
            // onRevealEnd, so with no cards it never runs.
            int cardsReveald = cardsList.Count;
            foreach(var card in cardsList)
            {
                card.displayReset(() => {
                    cardsReveald--;
                    if(cardsReveald <= 0)
                    {
                        onRevealEnd();
                    }
                });
            }
        }

        IEnumerator RedoRoutine()
        {
            yield return new WaitForSeconds(1);
            redoAll(() => {
                StartCoroutine(OnRedoEnd());
            });
        }

        IEnumerator OnRedoEnd()
        {
            // Runs after every card has finished its reset animation, so the cards are enabled
            // again only once the whole board is back in its start state.
            foreach(var card in cardsList)
            {
                card.Reset();
            }
            setPossibleResults();
            Enable();
            yield return null;
        }

        private void Enable()
        {
            foreach(var card in cardsList)
            {
                card.Enable();
            }
        }

        private void Disable()
        {
            foreach (var card in cardsList)
            {
                card.Disable();
            }
        }

        private void addToScore(int score)
        {
            this.score += score;

            // Stops any running score tween first, so a new win eases from the current displayed
            // value instead of two tweens fighting over it. For example, wins of 25 and then 50
            // give one tween ending at 75.
            Go.killAllTweensWithTarget(this);
            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(GoEaseType.ExpoInOut);
            config.addTweenProperty(new IntTweenProperty("displayedScoreProp", this.score, false));
            GoTween goTween = new GoTween(this, 1f, config, delegate (AbstractGoTween tween)
            {
                // Assigns the field directly, so the text is left as the tween's last step set it.
                displayedScore = this.score;
            });
            Go.addTween(goTween);
        }

        private void onCardTouch(System.Object sender, EventArgs args)
        {
            var card = (ICard)sender;
            // The result comes from the scripted queue, not from the card touched, so any card
            // reveals the next scripted result.
            var nextResult = getNextResult(true);
            var sprite = getSpriteForResult(nextResult);
            card.Display(nextResult, sprite, () =>
            {
                // Cards are enabled again once the reveal finishes; Redo and End disable them
                // straight away.
                Enable();
                var score = nextResult.winAmount;
                addToScore(score);
                if (nextResult.type == TreasureType.AGAIN)
                {
                    Redo();
                }else if (nextResult.type == TreasureType.END)
                {
                    End();
                }
            });
            Disable();
        }

        private void setPossibleResults()
        {
            possibleResults = new List<TreasureData>();
            possibleResults.Add(new TreasureData(LOW_SCORE, TreasureType.SCORE));
            possibleResults.Add(new TreasureData(MID_SCORE, TreasureType.SCORE));
            possibleResults.Add(new TreasureData(HIGHT_SCORE, TreasureType.SCORE));
            possibleResults.Add(new TreasureData(BEST_SCORE, TreasureType.SCORE));
            possibleResults.Add(new TreasureData(0, TreasureType.AGAIN));
            possibleResults.Add(new TreasureData(0, TreasureType.END));
        }

        /// <summary>
        /// When the queue is empty an END result is returned, so the round always finishes. If
        /// takeFromRealResult is false, the first pool entry is used instead. In both cases the
        /// first pool entry with the same type and amount is removed; for example, a (50, SCORE)
        /// result removes the MID entry.
        /// </summary>
        private TreasureData getNextResult(bool takeFromRealResult)
        {
            TreasureData nextResult;
            if (takeFromRealResult)
            {
                if(0 < bonusGameResult.Count)
                {
                    nextResult = bonusGameResult.Dequeue();

                }
                else
                {
                    nextResult = new TreasureData(0, TreasureType.END);
                }
            }
            else
            {
                nextResult = possibleResults[0];
            }
            var resultToDelete = possibleResults.Find(delegate (TreasureData data) {
                return data.type == nextResult.type && data.winAmount == nextResult.winAmount;
            });
            possibleResults.Remove(resultToDelete);
            return nextResult;
        }

        private void End()
        {
            Disable();
            StartCoroutine(EndRoutine());
        }

        IEnumerator EndRoutine()
        {
            // The cash-out effect gets three seconds before the sound changes and the screen
            // closes.
            SoundManager.sharedManager().playEffect(cashOut);
            yield return new WaitForSeconds(3);
            SoundManager.sharedManager().crossInSpinSound();
            screen.Close(() => {
                OnBonusEnd(finalWinAmount);
            });
        }

        /// <summary>
        /// Unsubscribes from every card's touch event that Start subscribed to.
        /// </summary>
        private void Destroy()
        {
            foreach(var card in cardsList)
            {
                card.onCardTouch -= onCardTouch;
            }
        }

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            // Kept so that the same amount is reported when the round ends.
            finalWinAmount = scoreAmount;
            OnBonusEnd = onBonusEnd;
            Debug.Log("Display bonus score:" + scoreAmount);
            UnlimitedLengthWithInventoryBonusResultsGenerator treasureHuntBonusResultsGenerator =
                (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
            List<int> possibleResults = new List<int>();
            possibleResults.Add(LOW_SCORE);
            possibleResults.Add(MID_SCORE);
            possibleResults.Add(HIGHT_SCORE);
            possibleResults.Add(BEST_SCORE);

            // The generator breaks scoreAmount into entries using only these four amounts.
            List<BonusResultEntry> resultEntrys = treasureHuntBonusResultsGenerator.GenerateBonusResult(scoreAmount, possibleResults);
            Queue<TreasureData> statesQueue = new Queue<TreasureData>();
            for (int i = 0; i < resultEntrys.Count; i++)
            {
                BonusResultEntry entry = resultEntrys[i];
                // Integer entries become score reveals, and an enum entry with value 0 becomes a
                // repeat; any other entry is skipped.
                if(entry.EntryType == BonusEntryType.IntValue)
                {
                    statesQueue.Enqueue(new TreasureData((int)entry.EntryValue, TreasureType.SCORE));
                }else if(entry.EntryType == BonusEntryType.EnumValue && ((int)entry.EntryValue) == 0)//0 for repeat;
                {
                    statesQueue.Enqueue(new TreasureData(0, TreasureType.AGAIN));
                }
            }

            //add last end choice;
            statesQueue.Enqueue(new TreasureData(0, TreasureType.END));

            // The trailing END gives the last touch a way to close the round.
            StartGameWithResult(statesQueue);
        }

        public void StartGameWithResult(Queue<TreasureData> bonusGameResult)
        {
            this.bonusGameResult = bonusGameResult;
        }
    }
}
