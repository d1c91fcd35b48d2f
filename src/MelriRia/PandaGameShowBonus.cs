/*
 * Runs a door-opening bonus game as one coroutine: a welcome screen waits for Play, then each door
 * in turn reveals a random reward and, except at the last door, lets the player take it or move
 * on. Moving on lowers the door counter, files a small copy of the reward, closes the door and
 * slides the content left. Taking the win, or reaching the last door, shows the end screen, whose
 * Collect button closes the Screen and then passes the final reward to the callback given to
 * StartBonus.
 */
using UnityEngine;
using System;
using System.Collections;

namespace MelriRia
{
    /// <summary>
    /// Inside this namespace, Screen resolves to the namespace's own component, which the end
    /// screen closes before reporting the reward.
    /// </summary>
    [RequireComponent (typeof(Screen))]
    public class PandaGameShowBonus : AbstractBonus 
    {
        [SerializeField]
        tk2dUIItem m_TakeWinBtn;
        [SerializeField]
        tk2dUIItem m_NextDoorBtn;
        [SerializeField]
        Animator m_PandaAnimator;
        [SerializeField]
        Animation m_GuiAnimation;
        [SerializeField]
        Animation[] m_SectionAnimations;
        [SerializeField]
        GameObject m_MovingContentObject;
        [SerializeField]
        GameObject m_DoorsLeftTextObject;
        [SerializeField]
        GameObject m_PreviousRewardsHolder;
        [SerializeField]
        GameObject m_DoorOpenParticlePrefab;
        [SerializeField]
        GameObject m_BigRewardTextObject;
        /// <summary>
        /// Pairs the large sprite shown behind an open door with the small sprite left in the
        /// previous-rewards row, for one reward tier.
        /// </summary>
        [Serializable]
        struct RewardPrefabs{
            public tk2dSprite big;
            public tk2dSprite small;
        };
        [SerializeField]
        RewardPrefabs[] m_Rewards;
        [Serializable]
        struct Sections{
            public GameObject sections_holder;
            public Animator[] section_animator;
        };
        [SerializeField]
        GameObject m_EndRewardTextObject;
        [SerializeField]
        tk2dUIItem m_EndRewardCollectBtn;
        [SerializeField]
        tk2dUIItem m_WelcomePlayBtn;
        Screen m_Screen;
        ITextComponent m_DoorsLeftText;
        ITextComponent m_EndRewardText;
        ITextComponent m_RewardText;
        Action<int> m_OnBonusEnd;
        
        
        [SerializeField]
        AudioClip m_SoundLoop;
        [SerializeField]
        AudioClip m_SoundWelcome;
        [SerializeField]
        AudioClip m_SoundScore;
        [SerializeField]
        AudioClip m_SoundClick;
        [SerializeField]
        AudioClip m_DoorOpenSound;
        [SerializeField]
        AudioClip m_LastDoorSound;
        [SerializeField]
        AudioClip m_LetsPlaySound;
        [SerializeField]
        AudioClip m_WowSound;
        [SerializeField]
        AudioClip m_AmazingSound;
        [SerializeField]
        AudioClip m_CongratulationsSound;
        [SerializeField]
        AudioClip m_ChooseSound;
        [SerializeField]
        AudioClip m_ThirdTimeSound;
        [SerializeField]
        AudioClip m_LuckyDaySound;
        /// <summary>
        /// Filled in Awake with the two reaction clips; one of them is picked at random each time a
        /// reward is revealed.
        /// </summary>
        AudioClip[] m_ReactionSounds;

        private PLAYER_ACTION m_PendingPlayerAction;

        void Awake()
        {
            m_ReactionSounds = new AudioClip[] { m_WowSound, m_AmazingSound };
            m_DoorsLeftText = m_DoorsLeftTextObject.GetComponent<ITextComponent>();
            m_RewardText = m_BigRewardTextObject.GetComponent<ITextComponent>();
            m_EndRewardText = m_EndRewardTextObject.GetComponent<ITextComponent>();
            m_Screen = GetComponent<Screen>();
        }

        // Use this for initialization
        void Start () 
        {
        }

        /// <summary>
        /// Keeps the callback for the end screen's Collect handler and starts the whole sequence as
        /// a coroutine.
        /// </summary>
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            m_OnBonusEnd = onBonusEnd;
            StartCoroutine(mainSequanceRoutine(onBonusEnd));
        }

        /// <summary>
        /// Maps a reward to one of four tiers, so m_Rewards needs at least four entries. With
        /// getReward's values of 100 to 610, rewards of 530 and up use entry 3, 400 to 520 entry 2,
        /// 250 to 390 entry 1 and 100 to 240 entry 0; for example 410 picks entry 2.
        /// </summary>
        RewardPrefabs getRewardPrefabFromScore(int score)
        {
            if(score >= 525)
                return m_Rewards[3];
            else if(score >= 400)
                return m_Rewards[2];
            else if(score >= 250)
                return m_Rewards[1];
            return m_Rewards[0];
        }

        enum PLAYER_ACTION
        {
            NONE,
            TAKE_WIN,
            NEXT_DOOR
        }

        IEnumerator mainSequanceRoutine(Action<int> onBonusEnd)
        {
            // The counter starts at one door per section animation and drops only when the player
            // chooses the next door.
            int doors_count = m_SectionAnimations.Length;
            m_DoorsLeftText.text = doors_count.ToString();
            
            // Show welcome screen
            SoundManager.sharedManager().crossInBackgroundMusic(m_SoundLoop);
            SoundManager.sharedManager().playEffect(m_SoundWelcome);
            m_GuiAnimation.Play("PGS_ShowWelcomeScreen_Anim");
            while(m_GuiAnimation.isPlaying)
                yield return null;
            
            // wait for player to press play
            bool player_play_clicked = false;
            // The handler only sets a local flag, which the loop below checks once per frame.
            m_WelcomePlayBtn.OnClick += ()=>{player_play_clicked = true;};
            while(!player_play_clicked)
                yield return null;

            m_PandaAnimator.SetTrigger("Action");
            SoundManager.sharedManager().playEffect(m_LetsPlaySound);

            m_GuiAnimation.Play("PGS_HideWelcomeScreen_Anim");
            while(m_GuiAnimation.isPlaying)
                yield return null;

            yield return new WaitForSeconds(2f);
            for(int i = 0; i < m_SectionAnimations.Length; ++i)
            {
                m_PandaAnimator.SetTrigger("Idle");

                // The last door offers no choice; its reward goes straight to the end screen.
                bool is_last_door = (i == m_SectionAnimations.Length - 1);
                int reward = getReward();
                RewardPrefabs reward_prefabs = getRewardPrefabFromScore(reward);
                // A fresh big reward sprite is made for each door at a fixed position under this
                // object; it is destroyed only when the player moves on to the next door.
                tk2dSprite big_reward_object = (tk2dSprite)Instantiate(reward_prefabs.big);
                big_reward_object.transform.parent = transform;
                big_reward_object.transform.localPosition = new Vector3(376, 400, 0.4f);
                Animation animator = m_SectionAnimations[i];

                // open door
                animator.Play("PGS_DoorOpen_Anim");
                SoundManager.sharedManager().playEffect(m_DoorOpenSound);
                while(animator.isPlaying)
                    yield return null;
                   
                // show reward
                m_RewardText.text = reward.ToString();
                m_PandaAnimator.SetTrigger("Action");
                // At the last door the reward animation plays without bringing up the choice
                // buttons.
                if(is_last_door)
                    m_GuiAnimation.Play("PGS_RewardShow_Anim");
                else
                    m_GuiAnimation.Play("PGS_ShowButtons_Anim");
                // Random.Range with int bounds excludes the upper bound, so this picks index 0 or
                // 1 of the two reaction clips.
                SoundManager.sharedManager().playEffect(m_ReactionSounds[UnityEngine.Random.Range(0, m_ReactionSounds.Length)]);

                while(m_GuiAnimation.isPlaying)
                    yield return null;

                m_PandaAnimator.SetTrigger("Idle");
                if(!is_last_door)
                {
                    // wait for player choice
                    PLAYER_ACTION player_action = PLAYER_ACTION.NONE;
                    // Each door gets fresh handlers bound to a fresh local; they are removed right
                    // after the choice, so clicks at later doors never write to this door's local
                    // and handlers don't pile up on the buttons.
                    Action action_takewin = () => {player_action = PLAYER_ACTION.TAKE_WIN;};
                    Action action_nextdoor = () => {player_action = PLAYER_ACTION.NEXT_DOOR;};
                    m_TakeWinBtn.OnClick += action_takewin;
                    m_NextDoorBtn.OnClick += action_nextdoor;
                    m_GuiAnimation.Play("PGS_ButtonsHighLight_Anim");
                    // After 2 seconds the prompt sound plays only if the player still hasn't
                    // chosen; by then the local may already hold a choice.
                    StartCoroutine(wait(2f, ()=>
                    {
                        if(player_action == PLAYER_ACTION.NONE)
                            SoundManager.sharedManager().playEffect(m_ChooseSound);
                    }));

                    while(player_action == PLAYER_ACTION.NONE)
                        yield return null;
                    
                    m_TakeWinBtn.OnClick -= action_takewin;
                    m_NextDoorBtn.OnClick -= action_nextdoor;
                    
                    SoundManager.sharedManager().playEffect(m_SoundClick);
                    if(player_action == PLAYER_ACTION.NEXT_DOOR)
                    {
                        doors_count--;

                        // add previous reward
                        m_DoorsLeftText.text = doors_count.ToString();
                        tk2dSprite small_reward_object = (tk2dSprite)Instantiate(reward_prefabs.small);
                        small_reward_object.transform.parent = m_PreviousRewardsHolder.transform;
                        // Small copies are laid out 120 units apart by door index; for example the
                        // third door (i = 2) puts its copy at x = 240 inside the holder.
                        small_reward_object.transform.localPosition = new Vector3(120 * i, 0, 0);
                        small_reward_object.GetComponentInChildren<ITextComponent>().text = reward.ToString();
                        
                        // close door
                        animator.Play("PGS_DoorClose_Anim");
                        m_GuiAnimation.Play("PGS_HideButtons_Anim");
                        SoundManager.sharedManager().playEffect(m_SoundClick);
                        // Both the hiding buttons and the closing door must finish before the big
                        // reward sprite is removed.
                        while(m_GuiAnimation.isPlaying || animator.isPlaying)
                            yield return null;

                        // remove big reward object
                        Destroy(big_reward_object.gameObject);

                        // move background
                        GoTween move_background_tween = m_MovingContentObject.transform.localPositionTo(2f, new Vector3(-649f, 0, 0), true);
                        // The tween moves the content 649 units left relative to where it is now,
                        // over 2 seconds, so each next-door choice advances one section; play()
                        // starts it here and the routine waits on it below while the voice line
                        // plays.
                        move_background_tween.easeType = GoEaseType.QuadInOut;
                        move_background_tween.play();

                        // panda turn from idle to walk
                        m_PandaAnimator.SetTrigger("Walk");

                        // The voice line is for the door about to open: when i is second to last
                        // the next door is the last, so the last-door clip plays; otherwise there
                        // is a one-in-two chance of a clip, the third-time one when moving from i
                        // = 1 to the third door.
                        if(i == m_SectionAnimations.Length - 2)
                            SoundManager.sharedManager().playEffect(m_LastDoorSound);
                        else if(UnityEngine.Random.Range(0, 2) == 0)
                        {
                            if(i == 1)
                                SoundManager.sharedManager().playEffect(m_ThirdTimeSound);
                            else
                                SoundManager.sharedManager().playEffect(m_LuckyDaySound);
                        }
                            
                        yield return StartCoroutine(move_background_tween.waitForCompletion());
                    }
                    else
                    {
                        m_GuiAnimation.Play("PGS_HideButtons_Anim");
                        while(m_GuiAnimation.isPlaying)
                            yield return null;

                        // After the end screen is set up, break ends the loop so no further doors
                        // open.
                        yield return StartCoroutine(showEndScreenRoutine(reward));
                        break;
                    }
                }
                else
                {
                    // A one-second pause after the last reveal before the end screen appears.
                    yield return new WaitForSeconds(1f);
                    yield return StartCoroutine(showEndScreenRoutine(reward));
                }
            }
            // Reached after either ending; showEndScreenRoutine returns as soon as its Collect
            // handler is attached, so the music fades before the player collects.
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
        }

        /// <summary>
        /// The Collect handler is attached only after the end-screen animation ends, so the button
        /// does nothing earlier; the callback receives the reward only once the Screen has finished
        /// closing.
        /// </summary>
        IEnumerator showEndScreenRoutine(int reward)
        {
            SoundManager.sharedManager().playEffect(m_SoundScore);
            SoundManager.sharedManager().playEffect(m_CongratulationsSound);
            m_EndRewardText.text = reward.ToString();
            m_GuiAnimation.Play("PGS_ShowEndScreen_Anim");
            while(m_GuiAnimation.isPlaying)
                yield return null;

            m_EndRewardCollectBtn.OnClick += ()=>{m_Screen.Close(()=>{m_OnBonusEnd(reward);});};
        }

        /// <summary>
        /// Runs the given action after the delay; used for the choice prompt sound.
        /// </summary>
        IEnumerator wait(float seconds, Action then)
        {
            yield return new WaitForSeconds(seconds);
            then();
        }

        int getReward()
        {
            // The int overload excludes 62, so this returns a multiple of 10 from 100 to 610.
            return UnityEngine.Random.Range(10, 62) * 10;
        }
    }
}
