/*
 * Base component for side-experience displayers in which every hook is a do-nothing default, so a
 * subclass overrides only the hooks it needs. Init runs the subclass's abstract init and returns
 * the component itself as the interface. Win display reports a gain of zero at once. Only
 * symbol-sidebar side wins are claimed as displayable.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public abstract class AbstractSymbolCollectBarDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		public ISideExperienceDisplayer Init(MachineSettings settings)
		{
			// The subclass init runs before this is returned, so callers that chain on the result
			// get an initialised displayer.
			init (settings);
			return this;
		}
		protected abstract void init(MachineSettings settings);

		public virtual void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}
		
		public virtual void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}
		
		public virtual void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// Completes at once with zero, so a caller waiting on onWinEnd is not left hanging
			// when a subclass shows nothing.
			onWinEnd(0);
		}

		public virtual void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
		}

		public virtual void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
		}

		public virtual void DisplaySideExperienceOnSpinEnd()
		{
		}

		public virtual void DisplayInitialState(ResultSet spinResult)
		{
		}

		public virtual bool hasSideExperienceToDisplay(IWin win)
		{
			// A direct cast: a win that does not implement ISideExperienceWin throws
			// InvalidCastException here instead of returning false.
			var sideWin = (ISideExperienceWin)win;
			if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN)
			{
				return true;
			}
			return false;
		}

		public virtual bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		
		public virtual IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}
		
		public virtual void OnMachineExit()
		{
		}

		public virtual void onBetUpPressed()
		{
		}

		public virtual void onBetDownPressed()
		{
		}

		public virtual void onMaxBetPressed()
		{
		}

		public virtual void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}

		/// <summary>
		/// The getter always returns null and the setter discards the value, so nothing assigned
		/// here is kept.
		/// </summary>
		public virtual Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual bool shouldDisableQuickSpin
		{
			get
			{
				return false;
			}
		}

		public virtual bool shouldDisableStopSpin
		{
			get
			{
				return false;
			}
		}
	}
}
