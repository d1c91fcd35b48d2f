/*
 * Shows dragon chili wins by routing each DragonChiliSideExperienceWin to DragonChiliAnimator. It
 * keeps its own isInFreeSpins, set by an entrance and cleared by an exit, alongside the director's
 * flag. It picks an animation in this order: entrance, exit, big-dragon flames, baby-dragon
 * flames. Every path reports a win of 0 to onWinEnd once the animator finishes, and the remaining
 * interface members do nothing or return fixed values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
	public class DragonChiliDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		public DragonChiliAnimator dragonChiliAnimator;
		
		bool isInFreeSpins;

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
			
		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}
		
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed ,Action<long> onWinEnd)
		{
			DragonChiliSideExperienceWin dragonChiliWin = win as DragonChiliSideExperienceWin;

			// The order matters: a win holding chilis and the exit flag while in free spins plays
			// only the exit. The choice of flames follows the local flag, not anything in the win.
			if (dragonChiliWin.SwitchToScatterAnim && !isInFreeSpins)
			{
				isInFreeSpins = true;
				ShowBigDragonEntrence(onWinEnd);
			}
			else if (dragonChiliWin.SwitchToNormalAnim && isInFreeSpins)
			{
				isInFreeSpins = false;
				
				dragonChiliAnimator.PlayBigDragonExit(() => onWinEnd(0));
			}
			else if(isInFreeSpins)
			{
				ShowBigDragonsAnimations(dragonChiliWin, onWinEnd);
			}
			else
			{
				ShowBabyDragonsAnimations(dragonChiliWin, onWinEnd);
			}
			
		}

		/// <summary>
		/// Each cascade pattern names its dragon by the x of its first point and is paired with the
		/// chili whose reelIndex matches. Example: a pattern starting at x 2 sends babyDragons[2]
		/// to eat the chili from reel 2. Only the first matching chili is used, and a pattern whose
		/// reel has no chili yields null and throws on ChiliSymbol.
		/// </summary>
		void ShowBabyDragonsAnimations(DragonChiliSideExperienceWin dragonChiliWin, Action<long> onWinEnd)
		{
			List<DragonChiliAnimator.DragonChiliAnimatorData> animatorData = new List<DragonChiliAnimator.DragonChiliAnimatorData>();

			foreach (List<CascadePatternExtension.CascadePoint> pattern in dragonChiliWin.cascadePatterns)
			{
				int dragonIndex = pattern[0].x;

				DragonChiliResultSymbolData chili = dragonChiliWin.chilis.Find(x => x.reelIndex == dragonIndex);
				
				animatorData.Add(new DragonChiliAnimator.DragonChiliAnimatorData(dragonIndex, chili.ChiliSymbol));
			}
			
			dragonChiliAnimator.DisplayBabyDragonFireAnimations(animatorData,
				() => onWinEnd(0));
		}
		
		/// <summary>
		/// Uses the same pattern-to-chili pairing as the baby-dragon path, but sends every pair to
		/// the big dragon in one flame.
		/// </summary>
		void ShowBigDragonsAnimations(DragonChiliSideExperienceWin dragonChiliWin, Action<long> onWinEnd)
		{
			List<DragonChiliAnimator.DragonChiliAnimatorData> animatorData = new List<DragonChiliAnimator.DragonChiliAnimatorData>();

			foreach (List<CascadePatternExtension.CascadePoint> pattern in dragonChiliWin.cascadePatterns)
			{
				int dragonIndex = pattern[0].x;

				DragonChiliResultSymbolData chili = dragonChiliWin.chilis.Find(x => x.reelIndex == dragonIndex);
				
				animatorData.Add(new DragonChiliAnimator.DragonChiliAnimatorData(dragonIndex, chili.ChiliSymbol));
			}
			
			dragonChiliAnimator.DisplayBigDragonFireAnimation(animatorData,
				() => onWinEnd(0));
		}
		void ShowBigDragonEntrence(Action<long> onWinEnd)
		{
			
			dragonChiliAnimator.PlayBigDragonEntrence(() => onWinEnd(0));
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			
		}
		
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
			
		}

		public void DisplaySideExperienceOnSpinEnd()
		{
			
		}
		
		public void DisplayInitialState(ResultSet spinResult)
		{
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			// The && short-circuits, so the ISideExperienceWin cast is read only for
			// side-experience wins.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE
			    && (win as ISideExperienceWin).getSideWinType() == SIDE_WIN_TYPE.DRAGON_CHILI_WIN)
				return true;
			
			return false;
		}
		
		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}
		
		public void OnMachineExit()
		{
			
		}
		
		public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		
		#region ISideExperienceDisplayer Members

		public bool shouldDisableQuickSpin
		{
			get { return false; }
		}

		public bool shouldDisableStopSpin
		{
			get { return false; }
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}

		public void onBetUpPressed()
		{
		}

		public void onBetDownPressed()
		{
		}

		public void onMaxBetPressed()
		{
		}

		#endregion
	}
}
