/*
 * Drives a four-symbol side reel that flickers a highlight between its symbols while the reels
 * spin, then settles on the symbol named by the win and turns the winning reel symbols into wilds.
 * OnSpinStart runs the flicker loop for the whole spin. OnSpinEnd clears m_ShouldAnimateSideReel,
 * waits for m_SideReelAnimationRunning to drop, forces a last step onto the target index and then
 * plays the transformation. m_SideReelIndex holds the highlighted symbol and is read and updated
 * by every step. Setup must supply settings before a win with symbols arrives, since the
 * transformation reads sprite names from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace MelriRia
{
	public class PandaEasterSideExperienceAnimationController : MonoBehaviour, ISymbolsToWildSideExperienceAnimationController
	{
		private MachineSettings m_MachineSettings;
		[SerializeField]
		private GameObject m_GlareSpritePrefab;
		[SerializeField]
		private AudioClip m_WildTransitionSound;
		
		[SerializeField]
		private PandaEasterSideReelSymbol m_SideBarSymbolA;
		[SerializeField]
		private PandaEasterSideReelSymbol m_SideBarSymbolK;
		[SerializeField]
		private PandaEasterSideReelSymbol m_SideBarSymbolQ;
		[SerializeField]
		private PandaEasterSideReelSymbol m_SideBarSymbolJ;
		
		private static readonly int REEL_SIZE = 4;
		
		private float m_WildReelIterationTime = 0.1f;
		private float m_WildTransformationDurationCoefficient = 1f;
		
		private PandaEasterSideReelSymbol[] m_SideBarSymbols;
		private int m_SideReelIndex = 0;
		
		private bool m_ShouldAnimateSideReel = false;
		private bool m_SideReelAnimationRunning = false;
		private bool m_ShouldEndSideReelAnimationNow = false;
		
		private void Awake()
		{
			// This order fixes what each index means everywhere else: 0 is A, 1 is K, 2 is Q and 3
			// is J.
			m_SideBarSymbols = new PandaEasterSideReelSymbol[REEL_SIZE];
			
			m_SideBarSymbols[0] = m_SideBarSymbolA;
			m_SideBarSymbols[1] = m_SideBarSymbolK;
			m_SideBarSymbols[2] = m_SideBarSymbolQ;
			m_SideBarSymbols[3] = m_SideBarSymbolJ;
		}
		
		private int symbolToSideBarIndex(string symbol)
		{
			// Any tag other than the three listed, including null, maps to slot 3.
			switch(symbol)
			{
			case "NORMAL_5":
				return 0;
			case "NORMAL_6":
				return 1;
			case "NORMAL_7":
				return 2;
			default:
				return 3;
			}
		}
		
		#region Side_Reel_Control
		private IEnumerator wildReelAnimation()
		{
			// If a loop is already flagged to run, this call starts no second loop and only yields
			// one frame.
			if (!m_ShouldAnimateSideReel)
			{
				m_ShouldAnimateSideReel = true;
				
				while (m_ShouldAnimateSideReel)
				{
					// OnSpinEnd polls this flag, so it stays true until the step in progress
					// finishes after the loop condition fails.
					m_SideReelAnimationRunning = true;
					
					yield return StartCoroutine(sideReelIterationAnimation());
				}
				
				m_SideReelAnimationRunning = false;
			}
			
			yield return null;
		}
		
		private IEnumerator wildReelAnimationStop(int target_reel_index)
		{
			// Makes the next step use target_reel_index instead of a random pick; when the reel
			// already sits on the target, no step runs here.
			m_ShouldEndSideReelAnimationNow = true;
			
			if (m_SideReelIndex != target_reel_index)
			{
				yield return StartCoroutine(sideReelIterationAnimation(target_reel_index));
			}
			
			yield return null;
		}

		private IEnumerator sideReelIterationAnimation(int target_reel_index = 0)
		{
			#region Configurations
			// A highlighted symbol is white with an opaque glare, and the others are gray with a
			// transparent glare; tint reaches the material through PandaEasterSideReelSymbol.tint.
			GoTweenConfig tint_white_config = new GoTweenConfig();
			tint_white_config.addTweenProperty(new ColorTweenProperty("tint", Color.white, false));
			
			GoTweenConfig tint_gray_config = new GoTweenConfig();
			tint_gray_config.addTweenProperty(new ColorTweenProperty("tint", Color.gray, false));
			
			GoTweenConfig color_transparent_config = new GoTweenConfig();
			color_transparent_config.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0f), false));
			
			GoTweenConfig color_white_config = new GoTweenConfig();
			color_white_config.addTweenProperty(new ColorTweenProperty("color", Color.white, false));
			
			tint_white_config.easeType = tint_gray_config.easeType = color_transparent_config.easeType = color_white_config.easeType = GoEaseType.SineInOut;
			#endregion
			
			GoTweenFlow tween_group = new GoTweenFlow();
			
			int next_index;
			
			if (m_ShouldEndSideReelAnimationNow)
			{
				next_index = target_reel_index;
				m_ShouldEndSideReelAnimationNow = false;
			}
			else
			{
				next_index = generateNextSideReelIndex();
			}
			
			// The first flow cross-fades over m_WildReelIterationTime, 0.1 seconds by default: the
			// next symbol brightens while the current one dims.
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[next_index], m_WildReelIterationTime, tint_white_config, t => {}));
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[m_SideReelIndex], m_WildReelIterationTime, tint_gray_config, t => {}));
			
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[next_index].glareSprite, m_WildReelIterationTime, color_white_config, t => {}));
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[m_SideReelIndex].glareSprite, m_WildReelIterationTime, color_transparent_config, t => {}));
			
			tween_group.play();
			
			yield return StartCoroutine(tween_group.waitForCompletion());
			
			tween_group.destroy();
			
			m_SideReelIndex = next_index;
			
			#region Second_Flow
			// The second flow leaves m_SideReelIndex on the symbol just highlighted, re-tweening
			// it to white, and tweens a different random symbol to gray, so one step takes about
			// twice m_WildReelIterationTime.
			next_index = generateNextSideReelIndex();

			tween_group = new GoTweenFlow();
			
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[next_index], m_WildReelIterationTime, tint_gray_config, t => {}));
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[m_SideReelIndex], m_WildReelIterationTime, tint_white_config, t => {}));
			
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[next_index].glareSprite, m_WildReelIterationTime, color_transparent_config, t => {}));
			tween_group.insert(0f, new GoTween(m_SideBarSymbols[m_SideReelIndex].glareSprite, m_WildReelIterationTime, color_white_config, t => {}));
			
			tween_group.play();
			
			yield return StartCoroutine(tween_group.waitForCompletion());
			#endregion
		}
		
		private int generateNextSideReelIndex()
		{
			// Collects the three indices other than the current one; with current 2 the array is
			// {3, 0, 1}. Random.Range with an int upper bound excludes 3, so the same symbol is
			// never picked twice in a row.
			int[] indexArray = new int[REEL_SIZE - 1];
			
			for(int i = 1; i < REEL_SIZE; i++)
			{
				indexArray[i - 1] = (m_SideReelIndex + i) % REEL_SIZE;
			}
			
			return indexArray[UnityEngine.Random.Range(0, indexArray.Length)];
		}
		#endregion
		
		public void Setup(MachineSettings settings)
		{
			m_MachineSettings = settings;
		}

		
		public IEnumerator OnSpinStart()
		{
			// The returned coroutine does not end until OnSpinEnd stops the loop.
			yield return null;
			
			yield return StartCoroutine(wildReelAnimation());
		}
		
		public IEnumerator OnSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed)
		{
			float originalWildIterationTime = m_WildReelIterationTime;
			float originalWildTransformationCoefficient = m_WildTransformationDurationCoefficient;
			// A pressed stop halves the transformation times, so a symbol's shrink drops from 0.5
			// to 0.25 seconds; both saved values are restored at the end.
			if(wasStopSpinPressed)
			{
				m_WildTransformationDurationCoefficient = 0.5f;
			}
			
			m_ShouldAnimateSideReel = false;
			
			// Waiting a frame and then for m_SideReelAnimationRunning lets the step in progress
			// finish, so the stop step starts from a settled index.
			yield return null;

			while (m_SideReelAnimationRunning)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return StartCoroutine(wildReelAnimationStop(symbolToSideBarIndex(win.sharedSymbolTag)));
			
			// With no symbols to change, the side reel only settles, and neither the
			// transformation nor the sound plays.
			if (win.symbolsData.Count > 0)
			{
				yield return StartCoroutine(symbolsTransformAnimation(win));
			}
			
			m_WildTransformationDurationCoefficient = originalWildTransformationCoefficient;
			m_WildReelIterationTime = originalWildIterationTime;
		}
		
		private IEnumerator symbolsTransformAnimation(SymbolsToWildSideExperienceWin win)
		{
			GoTweenFlow tweeningFlow = new GoTweenFlow();
			
			for(int symbol_index = 0; symbol_index < win.symbolsData.Count; symbol_index++)
			{
				// Animate expending symbol
				SymbolsToWildSideExperienceSymbolData data = win.symbolsData[symbol_index];

				// Each symbol shrinks to zero with BackIn. A glare added to the symbol's reel at
				// its position fades out and grows to 1.5 over twice that time, and those glare
				// flows are not awaited.
				GoTween expending_symbol_tween = data.symbol.transform.scaleTo(0.5f * m_WildTransformationDurationCoefficient, 0f);
				expending_symbol_tween.easeType = GoEaseType.BackIn;

				tweeningFlow.insert(0f, expending_symbol_tween);

				GameObject glareSpriteGO = (GameObject)Instantiate(m_GlareSpritePrefab);
				data.reel.addReelObject(glareSpriteGO);
				
				glareSpriteGO.transform.position = data.symbol.transform.position;
				
				GoTweenFlow expending_glare_flow = new GoTweenFlow();
				
				GoTween expand_glare_fade_tween = glareSpriteGO.GetComponentInChildren<tk2dSprite>().Fade(1f * this.m_WildTransformationDurationCoefficient, 0f);
				GoTween expand_glare_sclae_tween = glareSpriteGO.transform.scaleTo(1f * this.m_WildTransformationDurationCoefficient, 1.5f);
				
				expending_glare_flow.insert(0f, expand_glare_fade_tween).insert(0f, expand_glare_sclae_tween);
				
				expending_glare_flow.play();
			}

			// Play sound only when symbols curnch
			tweeningFlow.play();
			// Sprites are swapped only after every symbol has shrunk to zero, which hides the
			// change.
			yield return StartCoroutine(tweeningFlow.waitForCompletion());

			foreach(SymbolsToWildSideExperienceSymbolData data in win.symbolsData)
			{
				// Edit symbol
				List<string> _symbolTextures = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
				data.symbol.setSymbol((int) OddsData.SYMBOLS.WILD, _symbolTextures, m_MachineSettings.HEIGHT_CONFIGURATION);
			}

			tweeningFlow.destroy();
			tweeningFlow = new GoTweenFlow();

			// Animate curnch
			for(int symbol_index = 0; symbol_index < win.symbolsData.Count; symbol_index++)
			{
				// Symbols grow back to full scale with BackOut; the sound starts as this flow
				// plays and blocks the "wildTransition" key for one second.
				GoTween crunch_symbol_tween = win.symbolsData[symbol_index].symbol.transform.scaleTo(0.5f * this.m_WildTransformationDurationCoefficient, 1f);
				crunch_symbol_tween.easeType = GoEaseType.BackOut;
				tweeningFlow.insert(0f, crunch_symbol_tween);
			}

			tweeningFlow.play();
			
			SoundManager.sharedManager().playEffectAndBlockForInterval(m_WildTransitionSound, "wildTransition", 1f);
			yield return StartCoroutine(tweeningFlow.waitForCompletion());

		}
	}
}
