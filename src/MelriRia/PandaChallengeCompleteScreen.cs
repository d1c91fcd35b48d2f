/*
 * Runs the challenge-won popup. Awake caches the text components and lifts the header 300 units
 * above its resting spot. Create must run before Start, because Start reads the accumulated and
 * target values it stores; it also picks the highest earned star and sets the texts. When the
 * screen finishes sliding in, the entry sequence plays (header drop-in, win sound, star reveal,
 * reward count-up), and the two buttons close the screen and invoke the callbacks given to Create.
 */
using UnityEngine;
using System;
using System.Collections;

namespace MelriRia{
	[RequireComponent(typeof(Screen))]
	public class PandaChallengeCompleteScreen : MonoBehaviour, IChallengeWinScreen {

		private Screen m_Screen;

		private Action m_OnClose;
		private Action m_OnCloseExit;

		[SerializeField] private GameObject m_TitleTextObject;
		[SerializeField] private GameObject m_CahllengeCompleteObject;
		[SerializeField] private GameObject m_RewardObject;
		[SerializeField] private GameObject m_RewardTextObject;
		[SerializeField] private GameObject m_FillMask;
		[SerializeField] private GameObject m_TargetStarTextObject;
		[SerializeField] private ParticleSystem m_RewardGainParticles;
		[SerializeField] private GameObject m_TargetOneStarObject;
		[SerializeField] private GameObject m_TargetTwoStarObject;
		[SerializeField] private GameObject m_TargetThreeStarObject;
		[SerializeField] private PandaTrailLeaderBoard leaderBoard;
		[SerializeField] private AudioClip winScreenSound;

		private GameObject m_animatedStar;
			
		private ITextComponent m_RewardText;
		private ITextComponent m_TargetStarText;
		private ITextComponent m_TitleText;
		
		private long m_DisplayedReward;
		/// <summary>
		/// Setting this also rewrites the reward label, so the count-up tween in fountainRoutine,
		/// which targets the property by the string "DisplayedReward", drives the on-screen number;
		/// renaming it breaks that tween.
		/// </summary>
		public long DisplayedReward
		{
			get { return m_DisplayedReward; }
			set
			{
				m_DisplayedReward = value;
				m_RewardText.text = Tools.getNumericFormatString(m_DisplayedReward);
			}
		}
		public Action onBalanceRefresh { get; set; }
		
		private Vector3 originalChallengeTitlePosition;

		
		[SerializeField] private tk2dUIItem m_ResumeButton;
		[SerializeField] private tk2dUIItem m_ExitButton;
		
		private long m_Reward;
		private long m_Target;
		private int m_Accumulated;
		
		private void Awake()
		{
			m_Screen = GetComponent<Screen>();


			m_RewardText = m_RewardTextObject.GetComponent<ITextComponent>();
			m_TitleText = m_TitleTextObject.GetComponent<ITextComponent>();
			m_TargetStarText = m_TargetStarTextObject.GetComponent<ITextComponent>();

			originalChallengeTitlePosition = m_CahllengeCompleteObject.transform.localPosition;
			// Starting the header 300 units higher lets challengeCompleteHeaderAnimation slide it
			// down to the position saved here.
			m_CahllengeCompleteObject.transform.localPosition 	= new Vector3(originalChallengeTitlePosition.x, originalChallengeTitlePosition.y + 300, originalChallengeTitlePosition.z);
		}

		private void Start()
		{
			Vector3 maskLocalPosition = m_FillMask.transform.localPosition;
			maskLocalPosition.x = positionFromProgress(m_Accumulated);
			m_FillMask.transform.localPosition = maskLocalPosition;

			m_Screen.onFinishSlideIn += onScreenSlideFinished;
		}

		
		public void Create(ChallengeWin win, ChallengeConstructorData data, Action onClose, Action onCloseExit)
		{
			m_Accumulated 		= win.accumulated;
			m_Target 			= win.target;

			// Handlers are added, not replaced, so each further call to Create adds another
			// subscription to each button.
			m_ResumeButton.OnClick += onResumeButtonClick;
			m_ExitButton.OnClick += onExitButtonClick;

			m_Reward			= win.getWinAmount();
			m_OnCloseExit 		= onCloseExit;
			m_OnClose 			= onClose;

			setTextForAccumulation(data);
			
			// Milestones are checked in order, so m_animatedStar ends up as the highest star
			// reached; at least the first milestone must be met or m_animatedStar.SetActive(false) below dereferences null.
			if(data.targetMilestones[0].target <= m_Accumulated)
			{
				m_TargetOneStarObject.SetActive(true);
				m_animatedStar = m_TargetOneStarObject;
			}
			else
			{
				m_TargetOneStarObject.SetActive(false);
			}
			if (data.targetMilestones[1].target <= m_Accumulated)
			{
				m_TargetTwoStarObject.SetActive(true);
				m_animatedStar = m_TargetTwoStarObject;
			}
			else
			{
				m_TargetTwoStarObject.SetActive(false);
			}
			if (data.targetMilestones[2].target <= m_Accumulated)
			{
				m_TargetThreeStarObject.SetActive(true);
				m_animatedStar = m_TargetThreeStarObject;
			}
			else
			{
				m_TargetThreeStarObject.SetActive(false);
			}


			// The earned star stays hidden until starAnimationCoroutine scales it in.
			m_animatedStar.SetActive(false);

			m_TitleText.text = data.title;
		}
		
		
		
		
		private void onResumeButtonClick()
		{
			m_Screen.Close();
			// Invoked without a null check, so Create must have been given a non-null onClose; the
			// exit handler below has the same rule for onCloseExit.
			m_OnClose();
		}

		private void onExitButtonClick()
		{
			m_Screen.Close();
			m_OnCloseExit();
		}
		
		private float positionFromProgress(int accumulated)
		{
			// Maps progress onto the fill mask's local x from -211 (none) to 211 (target reached
			// or exceeded); e.g. 50 of 100 gives -211 + 0.5 × 422 = 0.
			return -211 + (Mathf.Clamp01((float) accumulated / m_Target) * 422f); 
		}

		
		private void OnDestroy()
		{
			Go.killAllTweensWithTarget(this);
		}

		public void lockMachinePlay (){
			// Hides resume and moves exit halfway toward resume's former x; e.g. exit at x 100 and
			// resume at -100 give dist.x 200, so exit lands at 0.
			m_ResumeButton.gameObject.SetActive(false);
			Vector3 dist = (m_ExitButton.gameObject.transform.position - m_ResumeButton.gameObject.transform.position);
			Vector3 originalPos = m_ExitButton.gameObject.transform.position;
			m_ExitButton.transform.position = new Vector3((originalPos.x - (dist.x/2)), originalPos.y, originalPos.z);
		}


		public void setupLeaderboardForWinScreen (ChallengeConstructorData m_ChallengeConstructorData, Player m_player, Action onFBConnect){
			PandaTrailChallengesData data = new PandaTrailChallengesData(m_ChallengeConstructorData);
			data.machine = m_ChallengeConstructorData.challengeMachineTag;
			data.lobbyTag = m_ChallengeConstructorData.lobbyTag;
			leaderBoard.setupLeaderBoard(data, m_player , onFBConnect);
		}

		private void onScreenSlideFinished()
		{
			StartCoroutine(entryRoutine());
			StartCoroutine(challengeCompleteHeaderAnimation());

		}

		private IEnumerator entryRoutine()
		{
			// Each step waits for the previous one: header animation, then the win sound, star
			// reveal and reward count-up.
			yield return StartCoroutine(challengeCompleteHeaderAnimation());
			//play the challenge complete sound
			SoundManager.sharedManager().playEffect(winScreenSound);
			
			yield return StartCoroutine(starAnimationCoroutine());
			yield return StartCoroutine(fountainRoutine());
		}

		private IEnumerator starAnimationCoroutine()
		{
			// The star starts fully transparent at five times its size, then over 0.9 s shrinks to
			// normal with a CircIn ease while a fade tween runs on its sprite.
			m_animatedStar.GetComponent<tk2dSprite>().color = new Color(1,1,1,0); 
			
			m_animatedStar.transform.localScale = new Vector3(5, 5, 1);
			
			m_animatedStar.SetActive(true);
			
			var scaleTween = m_animatedStar.transform.scaleTo(0.9f, Vector3.one);
			scaleTween.easeType = GoEaseType.CircIn;
			Go.addTween(scaleTween);
			Go.addTween(m_animatedStar.GetComponent<tk2dSprite>().Fade(0.9f,1));
			
			yield return new WaitForSeconds(0.9f); 

			// After the entry tweens, the star's child sprite animation plays, and 0.6 s later its
			// child particle system.
			m_animatedStar.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			
			yield return new WaitForSeconds(0.6f);
			
			m_animatedStar.GetComponentInChildren<ParticleSystem>().Play();
		}
		
		private IEnumerator challengeCompleteHeaderAnimation()
		{

			
			// The header begins at five times its size and, over 0.3 s, shrinks back while sliding
			// down from the raised spot set in Awake.
			m_CahllengeCompleteObject.transform.localScale = new Vector3(5, 5, 1);
			
			Go.addTween(m_CahllengeCompleteObject.transform.localPositionTo(0.3f, originalChallengeTitlePosition));
			Go.addTween(m_CahllengeCompleteObject.transform.scaleTo(0.3f, Vector3.one));
			
			yield return new WaitForSeconds(0.3f);
			
			Go.addTween(m_CahllengeCompleteObject.transform.scaleTo(0.15f,new Vector3(1.15f, 1.15f, 0) ));
			Go.addTween(m_CahllengeCompleteObject.transform.scaleTo(0.15f, Vector3.one));
			
			yield return new WaitForSeconds(0.3f);
			
			m_CahllengeCompleteObject.GetComponentInChildren<MaterialAnimator>().Play();
		}
		
		
		private IEnumerator fountainRoutine()
		{
			if(onBalanceRefresh != null)
			{
				onBalanceRefresh();
			}

			
			// Resetting to zero first makes the count run from 0 up to m_Reward over 3 s with a
			// QuadOut ease; reward particles play when the tween begins and stop when it
			// completes.
			DisplayedReward = 0;
			
			var reward_tween_config = new GoTweenConfig();
			var reward_prop = new LongTweenProperty("DisplayedReward", m_Reward, false);
			reward_tween_config.addTweenProperty(reward_prop);
			reward_tween_config.setEaseType(GoEaseType.QuadOut);
			
			var reward_tween = new GoTween(this, 3f, reward_tween_config,
			                                      (tween) => {
				m_RewardGainParticles.Stop();
			});
			
			reward_tween.setOnBeginHandler((t) => m_RewardGainParticles.Play());

			Go.addTween(reward_tween);
			// The routine ends right after queuing the tween, so entryRoutine does not wait for
			// the count-up.
			yield break;
		}

		private void setTextForAccumulation(ChallengeConstructorData data)
		{
			// Picks the size of the milestone segment the player is in and writes it as both
			// numbers; e.g. milestones 10, 25, 50 and 30 accumulated give 25 - 10 = 15, shown as
			// "15/15", while 5 accumulated gives "10/10".
			int targetMilestoneValue = 0;

			if(m_Accumulated >= data.targetMilestones[2].target)
			{
				targetMilestoneValue = data.targetMilestones[2].target - data.targetMilestones[1].target;
			}
			else if(m_Accumulated >= data.targetMilestones[1].target)
			{
				targetMilestoneValue = data.targetMilestones[1].target - data.targetMilestones[0].target;
			
			}
			else
			{
				targetMilestoneValue = data.targetMilestones[0].target;
			}

			
			m_TargetStarText.text = targetMilestoneValue + "/" + targetMilestoneValue; 

		}

		
	}
}
