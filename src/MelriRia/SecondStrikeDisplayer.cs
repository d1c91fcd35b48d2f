/*
 * Plays the on-screen animation for the second strike side experience on a Unity machine. Create
 * finds the displayer among the machine's children and hands it the settings.
 * DisplaySideExperience then starts the routine coroutine for wins placed before scatter display
 * or before spin end, and reports a zero win straight away for any other position.
 * getPositionForFrameIndex lays the slots around a 60-slot rectangle, and the highlight property
 * uses it to move its sprite. The fly routine and its clean-up coroutine spawn throwaway
 * animators, tween a frame symbol onto a reel symbol, and destroy the animators once their clip
 * stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public partial class SecondStrikeDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		/// <summary>
		/// Number of slots around the frame; indices wrap at this count, so slot 60 maps back to
		/// slot 0.
		/// </summary>
		private static readonly int BINGO_FRAME_SLOTS_COUNT = 60;

		[SerializeField]
		private SpriteRenderer m_FrameSprite;
		[SerializeField]
		private SpriteRenderer m_FrameHightLightSprite;
		[SerializeField]
		private tk2dSpriteAnimator m_SymbolTransformAnimation;
		[SerializeField]
		private tk2dSpriteAnimator m_BingoWinAnimation;

		[SerializeField]
		private tk2dSprite m_BingoFrameSymbol;
		[SerializeField]
		private Vector3 m_BingoSymbolsStartingPos;
		[SerializeField]
		private Vector3 m_BingoSymbolsDeltaPos;

		[SerializeField]
		private AudioClip m_WinSound;
		[SerializeField]
		private AudioClip m_LoseSound;
		[SerializeField]
		private AudioClip m_SymbolFlySound;
		[SerializeField]
		private AudioClip m_RunSound;

		/// <summary>
		/// Holds the slot exactly as assigned, before any wrapping by getPositionForFrameIndex.
		/// </summary>
		private int m_CurrentFrameHightLightSlot;
		private MachineSettings m_MachineSettings;
		/// <summary>
		/// DisplaySideExperience sets this to 0.75 or 1.0 before each run, so a 0.5 s tween lasts
		/// 0.375 s after a stop.
		/// </summary>
		private float m_AnimationTimeMultiplier = 1.0f; //Speedup animation if stoping the reels


		/// <summary>
		/// The frame stays hidden until something else activates it.
		/// </summary>
		void Awake()
		{
			m_FrameSprite.gameObject.SetActive(false);
		}

		/// <summary>
		/// Returns null when the machine has no displayer child, and the settings are stored only
		/// on an instance that was found.
		/// </summary>
		public static ISideExperienceDisplayer Create(Machine machine, MachineSettings machineSettings)
		{
			SecondStrikeDisplayer displayer = machine.GetComponentInChildren<SecondStrikeDisplayer>();

			if (displayer != null)
				displayer.m_MachineSettings = machineSettings;

			return displayer;
		}

		/// <summary>
		/// Walks the frame rectangle in four runs. Slots 0–10 step along y from the start; 11–30
		/// step along x at y offset 11; 31–40 step back along y at x offset 19; 41–59 step back
		/// along x at y offset 0. For example, slot 72 wraps to 12 and gives start + (1·dx, 11·dy).
		/// A negative index stays negative after % and falls into the first run.
		/// </summary>
		private Vector3 getPositionForFrameIndex(int index)
		{
			index %= BINGO_FRAME_SLOTS_COUNT;

			if (index < 11)
				return m_BingoSymbolsStartingPos + new Vector3(0, m_BingoSymbolsDeltaPos.y * index, 0);		
			else if (index < 31)
				return m_BingoSymbolsStartingPos + new Vector3(m_BingoSymbolsDeltaPos.x * (index - 11), m_BingoSymbolsDeltaPos.y * 11, 0);
			else if (index < 41)
				return m_BingoSymbolsStartingPos + new Vector3(m_BingoSymbolsDeltaPos.x * 19, m_BingoSymbolsDeltaPos.y * (41 - index), 0);
			else if (index < 60)
				return m_BingoSymbolsStartingPos + new Vector3(m_BingoSymbolsDeltaPos.x * (60 - index), 0, 0);
			
			return Vector3.zero;
		}

		public int frameHightLightSlot
		{
			get { return m_CurrentFrameHightLightSlot; }
			// Setting the slot moves the highlight sprite to that slot's position, shifted 0.05 on
			// z.
			set
			{
				m_CurrentFrameHightLightSlot = value;
				m_FrameHightLightSprite.transform.position = getPositionForFrameIndex(m_CurrentFrameHightLightSlot) + new Vector3(0, 0, 0.05f);
			}
		}

		/// <summary>
		/// Runs in three stages, each awaited on the symbol's own coroutine runner. First comes a
		/// win burst and a 0.5 s bounce scale to 0.6. Then a transform animation plays at the
		/// target. Last, the symbol moves and rescales to 1 while the target sprite fades over 0.3
		/// s, all in parallel.
		/// </summary>
		IEnumerator frameSymbolFlyToTargetRoutine(tk2dSprite symbol, Symbol target_symbol)
		{
			tk2dSpriteAnimator bingo_win_animator;
			GoTween first_scale_in_tween;
			tk2dSpriteAnimator frame_animator;
			GoTweenFlow tweens;
			Vector3 tween_target_pos;
			GoTween frame_symbol_pos_tween;
			GoTween frame_symbol_scale_tween;
			GoTween fade_out_tween;

			bingo_win_animator = Instantiate(m_BingoWinAnimation) as tk2dSpriteAnimator;
			bingo_win_animator.transform.parent = transform;
			bingo_win_animator.transform.position = symbol.transform.position + new Vector3(0, 0, -0.1f);
			bingo_win_animator.Play();
			// The clean-up coroutine runs on the spawned animator and destroys it when its default
			// clip ends.
			bingo_win_animator.StartCoroutine(destroyAnimationOnCompleteClip(
				bingo_win_animator,
				bingo_win_animator.DefaultClip));

			first_scale_in_tween = symbol.transform.scaleTo(0.5f * m_AnimationTimeMultiplier, new Vector3(0.6f, 0.6f, 1.0f));
			first_scale_in_tween.easeType = GoEaseType.BounceOut;
			first_scale_in_tween.play();
			yield return symbol.StartCoroutine(first_scale_in_tween.waitForCompletion());

			frame_animator = Instantiate(m_SymbolTransformAnimation) as tk2dSpriteAnimator;
			frame_animator.transform.parent = transform;
			frame_animator.transform.position = target_symbol.transform.position + new Vector3(0, 0, -0.2f);
			frame_animator.Play();
			frame_animator.StartCoroutine(destroyAnimationOnCompleteClip(
				frame_animator,
				frame_animator.DefaultClip));

			// Pulls the symbol 0.2 forward on z for the flight; the Translate after the flow puts
			// it back.
			symbol.transform.Translate(new Vector3(0, 0, -0.2f));
			tweens = new GoTweenFlow();
			tween_target_pos = target_symbol.transform.position;
			// Keeps the symbol's own depth so the tween moves only x and y.
			tween_target_pos.z = symbol.transform.position.z;
			frame_symbol_pos_tween = symbol.transform.positionTo(0.5f * m_AnimationTimeMultiplier, tween_target_pos);
			frame_symbol_scale_tween = symbol.transform.scaleTo(0.5f * m_AnimationTimeMultiplier, 1.0f);
			// Inserting all three tweens at time 0 makes them play together.
			tweens.insert(0, frame_symbol_pos_tween);
			tweens.insert(0, frame_symbol_scale_tween);
			fade_out_tween = target_symbol.sprite.Fade(0.3f * m_AnimationTimeMultiplier, 0.0f);
			fade_out_tween.easeType = GoEaseType.BackIn;
			tweens.insert(0, fade_out_tween);
			tweens.play();
			SoundManager.sharedManager().playEffect(m_SymbolFlySound);
			yield return symbol.StartCoroutine(tweens.waitForCompletion());

			symbol.transform.Translate(new Vector3(0, 0, 0.2f));
		}

		IEnumerator destroyAnimationOnCompleteClip(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
		{
			// The do-while waits for one end of frame before the first IsPlaying check, which
			// gives the just-started clip a frame to begin.
			do
			{
				yield return new WaitForEndOfFrame();
			} while (animator.IsPlaying(clip));

			Destroy(animator.gameObject);
		}

		#region Interface
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}

		public void SetOnDisplayWinGain(Action<long> onWinGain) {}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// The cast throws InvalidCastException for any win that is not a SecondStrikeWin.
			SecondStrikeWin ss_win = (SecondStrikeWin)win;
			if (ss_win.winPosition == SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY || ss_win.winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
			{
				//Speedup animation if stoped the reels
				if(isStopSpinPressed) {m_AnimationTimeMultiplier = 0.75f;} else {m_AnimationTimeMultiplier = 1.0f;}
				StartCoroutine(routine(ss_win, onWinEnd));
			}
			else
			{
				// Any other position ends the experience immediately with no gain.
				onWinEnd.Invoke(0);
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{			
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {}

		public void DisplaySideExperienceOnSpinEnd() {}

		public void DisplayInitialState(ResultSet spinResult){}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			// The && checks the win type first, so the cast to ISideExperienceWin runs only for
			// side experience wins.
			return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.SECOND_STRIKE_WIN;
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}
		#endregion

		#region not_implemented_interface
		public void OnMachineExit() {}
	
		public void onBetUpPressed() {}
	
		public void onBetDownPressed() {}
	
		public void onMaxBetPressed() {}
	
		/// <summary>
		/// Reading gives null, and assigned values are discarded.
		/// </summary>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get { return null; } set {} }
	
		public bool shouldDisableQuickSpin { get { return false; } }
	
		public bool shouldDisableStopSpin { get { return false; } }
	
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
		#endregion
	}
}
