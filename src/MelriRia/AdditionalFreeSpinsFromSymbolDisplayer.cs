/*
 * Displays additional-free-spins symbol wins. The constructor loads an animation prefab by machine
 * tag, creates it under the given parent and keeps its controller. DisplaySideExperience checks
 * the win's type and side type, then hands a copy of the win's symbol list to that controller and
 * reports the win amount through onWinEnd when the controller finishes. If the prefab or its
 * controller is missing, matching wins complete at once with no animation. Only
 * DisplaySideExperience and hasSideExperienceToDisplay carry logic; the other members are empty or
 * plain auto-properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AdditionalFreeSpinsFromSymbolDisplayer : ISideExperienceDisplayer
	{
		private AdditionalFreeSpinsFromSymbolAnimationController animationController;
		private string m_machineTag;

		public AdditionalFreeSpinsFromSymbolDisplayer(string machineTag, GameObject parent)
		{
			m_machineTag = machineTag;

			// The prefab is looked up by name under this machine's tag; a null result leaves
			// animationController null, and display falls back to completing at once.
			GameObject fromSymbolPrefab = ResourceManager.sharedManager.LoadPrefab("AdditionalFreeSpinsFromSymbolSideExperience", m_machineTag);
			if(fromSymbolPrefab != null)
			{
				GameObject instantiatedAdditionalFreeSpinsFromSymbolPrefab = GameObject.Instantiate(fromSymbolPrefab);
				// GetComponent returns null if the prefab has no such controller, which takes the
				// same no-animation fallback in DisplaySideExperience.
				animationController = instantiatedAdditionalFreeSpinsFromSymbolPrefab.GetComponent<AdditionalFreeSpinsFromSymbolAnimationController>();
				instantiatedAdditionalFreeSpinsFromSymbolPrefab.transform.parent = parent.transform;
			}
			else
			{
				LogManager.sharedManager.LogError("AdditionalFreeSpinsFromSymbolSideExperience prefab was not found");
			}
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}
		
		public void Awake()
		{
		}
		
		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}
		
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// A side-experience win of another side type does nothing here and onWinEnd is not
			// called; hasSideExperienceToDisplay returns true only for the one side type handled
			// below.
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				var sideWin = (ISideExperienceWin)win;
				if(sideWin.getSideWinType() == SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN)
				{
					AdditionalFreeSpinsFromSymbolWin sideExperienceWin = (AdditionalFreeSpinsFromSymbolWin)win;
					List<AdditionalFreeSpinsSymbolDataSideExperience> symbols = sideExperienceWin.getSymbolsSideExperienceData();
					// A shallow copy: the controller walks its own list, but the entries are the
					// same objects the win holds.
					List<AdditionalFreeSpinsSymbolDataSideExperience> cloned = new List<AdditionalFreeSpinsSymbolDataSideExperience>();
					foreach(AdditionalFreeSpinsSymbolDataSideExperience symbolData in symbols)
					{
						cloned.Add(symbolData);
					}
					// The amount is read when the animation completes; for
					// AdditionalFreeSpinsFromSymbolWin it is always 0.
					Action onComplete = delegate ()
					{
						onWinEnd(sideExperienceWin.getWinAmount());
					};
					if(animationController != null)
					{
						animationController.playAnimationOnSymbolList(cloned, onComplete);
					}
					else
					{
						onComplete();
					}
				}
			}
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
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
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				var sideWin = (ISideExperienceWin)win;
				return sideWin.getSideWinType() == SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN;
			}
			return false;
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		
		public void OnMachineExit()
		{
		}
		
		/// <summary>
		/// Auto-properties that start false and keep whatever a caller sets; nothing in this class
		/// reads them.
		/// </summary>
		public bool shouldDisableQuickSpin
		{
			get;
			set;
		}
		public bool shouldDisableStopSpin
		{
			get;
			set;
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
		
		/// <summary>
		/// Stores whatever is assigned; nothing in this class invokes it.
		/// </summary>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
		{
			get;
			set;
		}
		
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}
		
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}
	}
}
