/*
 * Plays a staged win reveal: the three plates scale and slide in, then the win text and frame fade
 * in while the reward counter counts up to the win with coin particles and coin sounds, then the
 * close button pops in and pulses without end. Create hooks the button up to close the Screen
 * component and run the caller's callback, then starts the sequence. Each stage's tweens go into
 * m_CurrentTweens, and the routine waits for that flow before starting the next stage. A
 * background tap completes the flow of the stage in progress, so the routine moves on at once.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{

public class DoubleDragonRespinEndScreen : MonoBehaviour
{

	[SerializeField] GameObject m_RewardTextObject;
	[SerializeField] tk2dSprite m_MiddlePlateSprite;
	[SerializeField] tk2dSprite m_LeftPlateSprite;
	[SerializeField] tk2dSprite m_RightPlateSprite;
	[SerializeField] tk2dSprite m_FrameSprite;
	[SerializeField] tk2dSprite m_WinTextSprite;
	[SerializeField] tk2dSprite m_Button;
	[SerializeField] tk2dUIItem m_BgButton;

	[Space(10)]
	[SerializeField] AudioClip m_Metal1Sound;
	[SerializeField] AudioClip m_Metal2Sound;
	[SerializeField] AudioClip m_Metal3Sound;
	[SerializeField] AudioClip m_OpenSound;
	[SerializeField] AudioClip m_CoinsSound;
	[SerializeField] AudioClip m_BtnAppearSound;

	[Space(10)]
	[SerializeField] ParticleSystem m_ParticleCoins;

	/// <summary>
	/// Text component on m_RewardTextObject, looked up in Awake; the rewardText setter writes to
	/// it, so Awake must run before any counting.
	/// </summary>
	ITextComponent m_Text;
	/// <summary>
	/// Flow of the stage now running. It is null before the first stage and after the last, so a
	/// background tap then does nothing.
	/// </summary>
	GoTweenFlow m_CurrentTweens;
	long m_RewardText;

	/// <summary>
	/// White with alpha 0; every fade-in starts here and tweens to Color.white.
	/// </summary>
	Color m_TransperentColor = new Color(1, 1, 1, 0);

	/// <summary>
	/// Each call adds one more click handler to the button. The handler closes the Screen first and
	/// then calls on_close, which the caller uses to stop waiting.
	/// </summary>
	public void Create(long win, System.Action on_close) {
		m_Button.GetComponent<tk2dUIItem>().OnClick += () =>{
			GetComponent<Screen>().Close();
			on_close();
		};

		StartCoroutine(entryAnimationRoutine( win ));
	}

	/// <summary>
	/// The reward tween drives this property by its name, "rewardText". The setter formats each
	/// value into the text before storing it.
	/// </summary>
	public long rewardText
	{
		get{
			return m_RewardText;
		}
		set{
			m_Text.text = Tools.getNumericFormatString(value);
			m_RewardText = value;
		}
	}

	void Awake()
	{
		m_Text = m_RewardTextObject.GetComponent<ITextComponent>();
		// A tap on the background skips the current stage by completing its flow.
		// waitForCompletion then returns, and the entry routine goes on to the next stage.
		m_BgButton.GetComponent<tk2dUIItem>().OnClick += () =>{
			if( m_CurrentTweens != null ){
				m_CurrentTweens.complete();
			}
		};
	}

	void Start ()
	{
	}
	
	IEnumerator waitRoutine(float seconds)
	{
		yield return new WaitForSeconds(seconds);
	}

	/// <summary>
	/// Plays the coin sound every 0.1 s until the accumulated time reaches duration, which gives
	/// about 20 plays for 2 s. It runs on its own and does not stop when a stage is skipped.
	/// </summary>
	IEnumerator coinSoundRoutine(float duration){

		float time = 0;

		while( time < duration ){
			SoundManager.sharedManager().playEffect(m_CoinsSound, null);
			time += 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
	}


	/// <summary>
	/// Everything starts hidden, and each element is enabled only when its stage begins.
	/// </summary>
	IEnumerator entryAnimationRoutine(long win){
		m_CurrentTweens = null;
		m_Button.gameObject.SetActive(false);
		m_RewardTextObject.gameObject.SetActive(false);
		m_MiddlePlateSprite.gameObject.SetActive(false);
		m_LeftPlateSprite.gameObject.SetActive(false);
		m_RightPlateSprite.gameObject.SetActive(false);
		m_FrameSprite.gameObject.SetActive(false);
		m_WinTextSprite.gameObject.SetActive(false);

		SoundManager.sharedManager().playEffect(m_OpenSound, null);

		yield return new WaitForSeconds(0.5f);

		// One white colour config is shared by every fade-in tween below.
		var w_color_config = new GoTweenConfig().colorProp("color", Color.white);

		m_CurrentTweens = new GoTweenFlow();

		m_CurrentTweens.insert(0f, new GoTween(m_MiddlePlateSprite, 0.5f, w_color_config , (t) => {
		}));

		// Scales the middle plate to 1 over 0.5 s from the scale of 3 set below. The plate lands
		// at 0.5 s, the left plate at 1.0 s and the right plate at 1.5 s, and each landing plays
		// its own metal sound.
		var plate_scale_tween = m_MiddlePlateSprite.transform.scaleTo(0.5f, 1f );
		plate_scale_tween.setOnCompleteHandler((t) => {
			SoundManager.sharedManager().playEffect(m_Metal1Sound, null);
		});
		m_MiddlePlateSprite.gameObject.SetActive(true);
		m_LeftPlateSprite.gameObject.SetActive(true);
		m_RightPlateSprite.gameObject.SetActive(true);
		plate_scale_tween.easeType = GoEaseType.CircIn;
		m_CurrentTweens.insert(0f, plate_scale_tween);

		// The target is the plate's current local position, read before the 700 unit offset below.
		// The plate therefore slides back to where it was placed in the scene.
		var left_sprite_tween = m_LeftPlateSprite.transform.localPositionTo(0.5f, m_LeftPlateSprite.transform.localPosition );
		left_sprite_tween.easeType = GoEaseType.CircIn;
		left_sprite_tween.setOnCompleteHandler((t) => {
			SoundManager.sharedManager().playEffect(m_Metal2Sound, null);
		});
		m_CurrentTweens.insert(0.5f, left_sprite_tween );

		var right_sprite_tween = m_RightPlateSprite.transform.localPositionTo(0.5f, m_RightPlateSprite.transform.localPosition );
		right_sprite_tween.setOnCompleteHandler((t) => {
			SoundManager.sharedManager().playEffect(m_Metal3Sound, null);
		});
		right_sprite_tween.easeType = GoEaseType.CircIn;
		m_CurrentTweens.insert(1f, right_sprite_tween );

		// Start values are set after the tweens are built and before play, so each tween runs from
		// these values to the targets taken above.
		m_MiddlePlateSprite.transform.localScale = new Vector3(3, 3, 1);
		m_MiddlePlateSprite.color = m_TransperentColor;
		m_LeftPlateSprite.transform.localPosition -= new Vector3(700, 0);
		m_RightPlateSprite.transform.localPosition += new Vector3(700, 0);
		m_CurrentTweens.play();

		yield return StartCoroutine(m_CurrentTweens.waitForCompletion());

		m_WinTextSprite.gameObject.SetActive(true);
		m_FrameSprite.gameObject.SetActive(true);

		m_FrameSprite.color = m_TransperentColor;
		m_WinTextSprite.color = m_TransperentColor;
		m_RewardTextObject.gameObject.SetActive(true);

		m_CurrentTweens = new GoTweenFlow();

		// The win text is faded both through its material's _Color and through the sprite colour,
		// and both start at 0. The frame fades in from 0.5 s to 1.5 s.
		m_CurrentTweens.insert(0f, m_WinTextSprite.GetComponent<Renderer>().material.colorTo(0.5f, Color.white, "_Color" ));
		m_CurrentTweens.insert(0.5f, new GoTween(m_FrameSprite, 1f, w_color_config , (t) => {
			
		}));
		m_CurrentTweens.insert(0f, new GoTween(m_WinTextSprite, 1f, w_color_config , (t) => {
		}));

		// The counter runs for 2 s toward win. The completion handler assigns win directly, so the
		// final text shows the exact amount.
		float reward_duration = 2f;
		var reward_tween_config = new GoTweenConfig();
		reward_tween_config.addTweenProperty(new LongTweenProperty("rewardText", win));
		var reward_tween = new GoTween(this, reward_duration, reward_tween_config, (tween) =>{
			rewardText = win;
		});
		m_CurrentTweens.insert(0f, reward_tween );

		m_CurrentTweens.play();
		m_ParticleCoins.Play();

		// Not waited on, so the coin sounds overlap the counting stage.
		StartCoroutine(coinSoundRoutine( reward_duration ));

		yield return StartCoroutine(m_CurrentTweens.waitForCompletion());
		m_ParticleCoins.Stop();

		SoundManager.sharedManager().playEffect(m_BtnAppearSound, null);
		m_Button.color = m_TransperentColor;
		m_Button.gameObject.SetActive(true);
		m_CurrentTweens = new GoTweenFlow();

		m_CurrentTweens.insert(0, new GoTween(m_Button, 0.5f, w_color_config , (t) => {
		}));

		var btn_scale_tween = m_Button.transform.scaleTo(0.5f, 1f );
		btn_scale_tween.easeType = GoEaseType.ElasticOut;
		m_CurrentTweens.insert(0, btn_scale_tween);
		// The button starts at scale 3 and shrinks to 1 with an elastic overshoot.
		m_Button.transform.localScale = new Vector3(3, 3, 1);
		m_CurrentTweens.play();

		yield return StartCoroutine(m_CurrentTweens.waitForCompletion());

		// iterations -1 with PingPong pulses the button between scale 1 and 1.2 every second with
		// no end. This tween is kept out of m_CurrentTweens, so a background tap cannot stop it.
		GoTweenConfig btn_config = new GoTweenConfig();
		btn_config.iterations = -1;
		btn_config.easeType = GoEaseType.SineInOut;
		btn_config.loopType = GoLoopType.PingPong;
		btn_config.scale(new Vector3(1.2f, 1.2f, 1f), false);
		btn_scale_tween = Go.to(m_Button.transform, 1f, btn_config );

		m_CurrentTweens = null;
	}
}
}
