/*
 * Shows a bunny hop side game: board cell views, a bunny sprite, a dice and a roll button.
 * playBunnyHopExperienceAnimation chains three stages through callbacks: the roll button, the
 * dice, then the hop coroutines. It then restores the spin button outside free spins and calls
 * onComplete. currentPositionOfBunny is the shared cell index. Each hop advances it, wrapping at
 * the board length, and it also picks the bunny's facing sprite and walk clip. setup must run
 * before a roll, because showRollButton reads the spin button and the machine tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class BunnyHopAnimationController : MonoBehaviour
    {
        [SerializeField] private BunnyHopSideExperienceBoardCellGUI[] m_BoardCells;
        [SerializeField] private tk2dSprite bunnySprite;
        [SerializeField] private BunnyHopSideExperienceDice m_BunnyHopDice;
        private tk2dSpriteAnimator bunnyAnimator;

        [SerializeField] private GameObject symbolEffect;
        [SerializeField] private GameObject rewardAmountPrefab;
        [SerializeField] private ParticleSystem m_rollButtonParticles;

        [SerializeField] private tk2dUIItem m_ScreenButton;
        [SerializeField] private AudioClip m_BoostSoundEffect;
        [SerializeField] private AudioClip m_ShuffleSoundEffect;
        [SerializeField] private AudioClip m_BunnyMovementSoundEffect;
        [SerializeField] private AudioClip m_GoalPassSoundEffect;
        [SerializeField] private AudioClip m_CollectSoundEffect;
        private AudioSource m_BunnyLoopedSoundEffect;

        private string m_MachineTag;

        private int currentPositionOfBunny;
        /// <summary>
        /// The roll button sits 50 units left of the spin button.
        /// </summary>
        private Vector3 rollButtonOffset = new Vector3(-50,0,0);
        private GameObject m_SpinButton;
        private tk2dUIItem m_RollButton;
        private tk2dSprite m_RollSprite;
        /// <summary>
        /// Roll button sprite names: disabled after a click, active while waiting for one.
        /// </summary>
        private string ROLL_BTN_DISABLE_STRING = "Bt_roll00";
        private string ROLL_BTN_ACTIVE_STRING = "Bt_roll01";

        private string BACK_ANIMATION_NAME = "bunnyHopBackAnimtion";
        private string FRONT_ANIMATION_NAME = "bunnyHopFrontAnimation";
        private string LEFT_ANIMATION_NAME = "bunnyHopLeftAnimation";
        private string RIGHT_ANIMATION_NAME = "bunnyHopRightAnimation";

        private string BACK_SPRITE_NAME = "bunny-back";
        private string FRONT_SPRITE_NAME = "bunny-front";
        private string LEFT_SPRITE_NAME = "bunny-left";
        private string RIGHT_SPRITE_NAME = "bunny-right";

        private int m_DiceResult;

        /// <summary>
        /// Seconds per single-cell hop, used both as tween length and as wait.
        /// </summary>
        private float NORMAL_STEP_SPEED = 0.5f;
        private float FAST_STEP_SPEED = 0.25f;
        private bool m_InFreeSpins;
        /// <summary>
        /// Latest continuation. The click handlers are attached once and always call this.
        /// </summary>
        private System.Action m_RollCallback;

        void Awake()
        {
            // Screen button and dice stay hidden until a roll is shown.
            m_ScreenButton.gameObject.SetActive(false);
            m_BunnyHopDice.gameObject.SetActive(false);

            bunnyAnimator = bunnySprite.gameObject.GetComponent<tk2dSpriteAnimator>();

            // Puts the bunny on cell 0's x/y but keeps its own z, so its depth against the board
            // is unchanged.
            Vector3 newPosition = new Vector3(m_BoardCells[0].transform.position.x, m_BoardCells[0].transform.position.y, bunnySprite.transform.position.z);
            bunnySprite.transform.position = newPosition;

            setBunnySprite(currentPositionOfBunny);
        }

        public void setup(GameObject spinButton, string machineTag)
        {
            m_SpinButton = spinButton;

            m_MachineTag = machineTag;
        }

        /// <summary>
        /// Copies types by index. The board must have at least m_BoardCells.Length cells, or
        /// getCellType indexes past its array.
        /// </summary>
        public void DisplayBoard(BunnyHopSideExperienceBoard board)
        {
            for (int i = 0; i < m_BoardCells.Length; i++)
            {
                m_BoardCells[i].setCellType(board.getCellType(i));
            }
        }

        /// <summary>
        /// Jumps straight to a cell without animation, then sets the matching still sprite.
        /// </summary>
        public void SetBunnyAtIndex(int index)
        {
            currentPositionOfBunny = index;
            Vector3 newPosition = new Vector3(m_BoardCells[currentPositionOfBunny].transform.position.x, m_BoardCells[currentPositionOfBunny].transform.position.y, bunnySprite.transform.position.z);
            bunnySprite.transform.position = newPosition;
            setBunnySprite(currentPositionOfBunny);
        }

        public void playBunnyHopExperienceAnimation(List<BunnyHopSideExperienceMove> bunnyMoves, int diceResult, BunnyHopSideExperienceSymbolData symbol, bool isAutoSpinOn, bool inFreeSpins, System.Action onComplete)
        {
            SoundManager.sharedManager().stopSpinSound();
            m_InFreeSpins = inFreeSpins;
            m_DiceResult = diceResult;
            // In free spins showRollButton calls back at once, so the dice rolls without a click.
            showRollButton(symbol, isAutoSpinOn, () =>
            {
                playDiceAnimation(m_DiceResult, () =>
                {
                    // The looped hop sound lasts across every move and is stopped only after the
                    // last one.
                    m_BunnyLoopedSoundEffect = SoundManager.sharedManager().PlayEffectLooped(m_BunnyMovementSoundEffect);
                    moveBunnyToPosition(bunnyMoves, () =>
                    {
                        // Outside free spins the roll UI is removed and the spin button comes
                        // back. In free spins the spin sound stopped at the start is restarted
                        // instead.
                        if(!inFreeSpins)
                        {
                            m_rollButtonParticles.Stop();
                            m_rollButtonParticles.gameObject.SetActive(false);
                            m_ScreenButton.gameObject.SetActive(false);

                            m_SpinButton.SetActive(true);
                            m_RollButton.gameObject.SetActive(false);

                        }
                        else
                        {
                            SoundManager.sharedManager().playSpinSound();
                        }
                        SoundManager.sharedManager().StopEffectLooped(m_BunnyLoopedSoundEffect);
                        onComplete();
                    });
                });
            });
        }

        public void moveBunnyToPosition(List<BunnyHopSideExperienceMove> bunnyMoves, System.Action onComplete)
        {
            StartCoroutine(moveBunnyCoroutine(bunnyMoves, onComplete));
        }

        private void playDiceAnimation(int diceResult, System.Action onComplete)
        {
            m_BunnyHopDice.gameObject.SetActive(true);
            // The dice is visible only for its 1 s animation, then hidden before continuing.
            m_BunnyHopDice.playDiceAnimation(1.0f, diceResult, () =>
            {
                m_BunnyHopDice.gameObject.SetActive(false);
                onComplete();
            });
        }

        /// <summary>
        /// Nesting with yield return StartCoroutine makes each move finish before the next begins,
        /// and onComplete runs after all of them.
        /// </summary>
        private IEnumerator moveBunnyCoroutine(List<BunnyHopSideExperienceMove> bunnyMoves, System.Action onComplete)
        {
            foreach(BunnyHopSideExperienceMove move in bunnyMoves)
            {
                yield return StartCoroutine(moveBunnyCoroutine(move));
            }
            onComplete();
        }

        /// <summary>
        /// Performs move.Steps single-cell hops, then applies the effect of the cell it lands on.
        /// </summary>
        private IEnumerator moveBunnyCoroutine(BunnyHopSideExperienceMove move)
        {
            int currentSteps = 0;
            while (currentSteps != move.Steps)
            {
                currentSteps++;
                currentPositionOfBunny++;
                // Wraps past the last cell; with 28 cells, index 27 + 1 = 28 becomes 0.
                currentPositionOfBunny %= m_BoardCells.Length;

                yield return StartCoroutine(MoveBunnyForward(move.StepType));

                // Reaching cell 0 mid-move pays move.Reward and swaps to move.Board before any
                // remaining hops.
                if (currentPositionOfBunny == 0)
                {
                    SoundManager.sharedManager().playEffect(m_GoalPassSoundEffect);
                    playRewardAnimation(move.Reward, this.bunnyAnimator.transform.position - new Vector3(0,0,0.1f));
                    setBunnySprite(currentPositionOfBunny);
                    yield return StartCoroutine(switchBoardAnimation(move.Board));
                }
            }
            // Stops the walk clip and shows the still sprite for the final cell.
            setBunnySprite(currentPositionOfBunny);
            // SHUFFLE redraws the board, BOOST only plays a sound, and other non-NONE types show
            // the reward with the collect sound. Both non-shuffle cases start a 1 s shrink of the
            // cell but wait only 0.1 s, so the next move overlaps the shrink.
            if (m_BoardCells[currentPositionOfBunny].CellType != eBunnyHopCellType.NONE)
            {
                if (m_BoardCells[currentPositionOfBunny].CellType == eBunnyHopCellType.SHUFFLE)
                {
                    SoundManager.sharedManager().playEffect(m_ShuffleSoundEffect);
                    yield return StartCoroutine(switchBoardAnimation(move.Board));
                }
                else
                {
                    if (m_BoardCells[currentPositionOfBunny].CellType != eBunnyHopCellType.BOOST)
                    {

                        playRewardAnimation(move.Reward, this.bunnyAnimator.transform.position - new Vector3(0, 0, 0.1f));
                        SoundManager.sharedManager().playEffect(m_CollectSoundEffect);
                    }
                    else
                    {
                        SoundManager.sharedManager().playEffect(m_BoostSoundEffect);
                    }
                    m_BoardCells[currentPositionOfBunny].ScaleAnimation(1.0f, Vector3.zero);
                    
                    yield return new WaitForSeconds(0.1f);
                }

            }
        }

        /// <summary>
        /// Starts the position tween and waits its own duration, so steps never overlap; fast steps
        /// take 0.25 s instead of 0.5 s.
        /// </summary>
        private IEnumerator MoveBunnyForward(BunnyHopSideExperienceMove.eBunnyHopStep stepType)
        {
            float speed = NORMAL_STEP_SPEED;
            if (stepType == BunnyHopSideExperienceMove.eBunnyHopStep.FAST)
            {
                speed = FAST_STEP_SPEED;
            }

            //Playing walking animation according to cell position
            playWalkAnimation(currentPositionOfBunny);

            // Target keeps the bunny's z so only x/y change during the hop.
            Vector3 endPosition = new Vector3(m_BoardCells[currentPositionOfBunny].transform.position.x, m_BoardCells[currentPositionOfBunny].transform.position.y, bunnySprite.transform.position.z);
            GoTween stepTween = bunnySprite.transform.positionTo(speed, endPosition);
            yield return new WaitForSeconds(speed);
        }

        /// <summary>
        /// Shrinks all cells over 0.5 s and waits 0.6 s so they are fully hidden. Types are swapped
        /// while hidden, then the cells grow back over 0.5 s.
        /// </summary>
        private IEnumerator switchBoardAnimation(BunnyHopSideExperienceBoard board)
        {
            for (int i = 0; i < this.m_BoardCells.Length; i++)
            {
                m_BoardCells[i].ScaleAnimation(0.5f, Vector3.zero);
            }
            yield return new WaitForSeconds(0.6f);
            for (int i = 0; i < this.m_BoardCells.Length; i++)
            {
                m_BoardCells[i].setCellType(board.getCellType(i));
                m_BoardCells[i].ScaleAnimation(0.5f, Vector3.one);
            }
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Facing by index: 0–6 and 27 left, 7–12 back, 13–20 right, everything else front. The
        /// clip restarts only when nothing plays or a different clip plays, so hops along one side
        /// keep it running. The parameter hides the field of the same name.
        /// </summary>
        private void playWalkAnimation(int currentPositionOfBunny)
        {
            if (currentPositionOfBunny <= 6 || currentPositionOfBunny == 27)
            {
                if (!bunnyAnimator.Playing || bunnyAnimator.CurrentClip.name != LEFT_ANIMATION_NAME)
                {
                    bunnyAnimator.Play(LEFT_ANIMATION_NAME);
                }
            }
            else if (currentPositionOfBunny <= 12)
            {
                if (!bunnyAnimator.Playing || bunnyAnimator.CurrentClip.name != BACK_ANIMATION_NAME)
                {
                    bunnyAnimator.Play(BACK_ANIMATION_NAME);
                }
            }
            else if (currentPositionOfBunny <= 20)
            {
                if (!bunnyAnimator.Playing || bunnyAnimator.CurrentClip.name != RIGHT_ANIMATION_NAME)
                {
                    bunnyAnimator.Play(RIGHT_ANIMATION_NAME);
                }
            }
            else
            {
                if (!bunnyAnimator.Playing || bunnyAnimator.CurrentClip.name != FRONT_ANIMATION_NAME)
                {
                    bunnyAnimator.Play(FRONT_ANIMATION_NAME);
                }
            }
        }

        /// <summary>
        /// Uses the same index ranges as playWalkAnimation, so the two must change together.
        /// Stopping the animator first keeps the walk clip from overriding the still sprite.
        /// </summary>
        private void setBunnySprite(int currentPositionOfBunny)
        {
            bunnyAnimator.Stop();
            if (currentPositionOfBunny <= 6 || currentPositionOfBunny == 27)
            {
                bunnySprite.SetSprite(LEFT_SPRITE_NAME);
            }
            else if (currentPositionOfBunny <= 12)
            {
                bunnySprite.SetSprite(BACK_SPRITE_NAME);
            }
            else if (currentPositionOfBunny <= 20)
            {
                bunnySprite.SetSprite(RIGHT_SPRITE_NAME);
            }
            else
            {
                bunnySprite.SetSprite(FRONT_SPRITE_NAME);
            }
        }

        /// <summary>
        /// Skipped in free spins. Otherwise it shows the roll button, flies an effect from the
        /// triggering symbol to it, and waits for a click or auto-spin.
        /// </summary>
        private void showRollButton(BunnyHopSideExperienceSymbolData symbol, bool isAutoSpinOn, System.Action onComplete)
        {
            if (m_InFreeSpins)
            {
                onComplete();
                return;
            }
            // Button and handlers are made once; the handlers call the latest onComplete passed in.
            m_RollCallback = onComplete;
            // The button is loaded by machine tag and created once. Later calls reuse it, and the
            // handlers read m_RollCallback.
            if (m_RollButton == null)
            {
                GameObject loadedButton = ResourceManager.sharedManager.LoadPrefab("RollButton", m_MachineTag);
                GameObject go = (GameObject)GameObject.Instantiate(loadedButton);

                m_RollButton = go.GetComponent<tk2dUIItem>();
                m_RollButton.OnClick += () =>
                {
                    onRollButtonClicked(m_RollCallback);
                };
                m_ScreenButton.OnClick += ()=>
                {
                    onRollButtonClicked(m_RollCallback);
                };

                m_RollSprite = m_RollButton.GetComponent<tk2dSprite>();
            }

            if (m_RollButton != null)
            {
                m_RollSprite.SetSprite(ROLL_BTN_ACTIVE_STRING);
                // Starts at zero scale and disabled. The BackOut scale-up enables it and the
                // screen button after 0.5 s.
                m_RollButton.transform.localScale = Vector3.zero;
                m_SpinButton.SetActive(false);
                m_RollButton.gameObject.SetActive(true);
                m_ScreenButton.gameObject.SetActive(true);
                m_RollButton.enabled = false;
                m_RollButton.transform.position = m_SpinButton.transform.position + rollButtonOffset;
                GoTween tween = m_RollButton.transform.scaleTo(0.5f, Vector3.one);
                tween.easeType = GoEaseType.BackOut;
                tween.setOnCompleteHandler((t) =>
                {
                    m_RollButton.enabled = true;
                    m_ScreenButton.enabled = true;
                });
            }

            // The effect starts 1 unit back in z from the symbol and moves to the roll button over
            // 1 s. It is destroyed on arrival, when the button particles start.
            GameObject effect = (GameObject)GameObject.Instantiate(symbolEffect);

            effect.transform.position = symbol.symbol.transform.position - new Vector3(0, 0, 1);
            Vector3 newPosition = m_RollButton.transform.position + new Vector3(0, 0, 0.1f);

            GoTween effectTween = effect.transform.positionTo(1, newPosition);
            effectTween.setOnCompleteHandler((t) =>
            {
                m_rollButtonParticles.gameObject.SetActive(true);
                m_rollButtonParticles.transform.position = m_RollButton.transform.position + new Vector3(0,0,1);
                m_rollButtonParticles.Play();
                GameObject.Destroy(effect);

                // With auto-spin the roll triggers itself. The button has normally been enabled by
                // then, since its 0.5 s scale-up ends before the 1 s flight.
                if (isAutoSpinOn && m_RollButton.enabled)
                {
                    onRollButtonClicked(onComplete);
                }
            });
            effectTween.play();
        }

        /// <summary>
        /// Disables both buttons and greys the sprite before continuing, so extra taps cannot run
        /// the continuation twice.
        /// </summary>
        private void onRollButtonClicked(System.Action onComplete)
        {
            m_RollButton.enabled = false;
            m_ScreenButton.enabled = false;
            m_RollSprite.SetSprite(ROLL_BTN_DISABLE_STRING);
            onComplete();
            return;

        }

        /// <summary>
        /// Zero or negative rewards show nothing. The spawned label animates and destroys itself
        /// through BunnyHopRewardAnimation.
        /// </summary>
        private void playRewardAnimation(long reward, Vector3 position)
        {
            if (reward > 0)
            {
                GameObject rewardAmountGameObject = (GameObject)GameObject.Instantiate(rewardAmountPrefab);
                rewardAmountGameObject.transform.position = position;
                rewardAmountGameObject.GetComponent<BunnyHopRewardAnimation>().m_Reward.text = "+" + Tools.getNumericFormatString(reward);
            }
        }
    }
}
