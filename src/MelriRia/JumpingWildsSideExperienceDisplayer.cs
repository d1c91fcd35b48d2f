/*
 * Unity component that plays jumping wilds for JumpingWildsSideExperienceWin results through an
 * animation controller instantiated from a per-machine prefab. At spin start it releases the spin
 * flow at once and runs the controller's start animation alongside. At spin end it runs the end
 * animation, turns every listed symbol into a wild, runs the post-change animation and only then
 * calls onWinEnd with 0. Create wires the component, the controller and the settings together;
 * most other hooks are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class JumpingWildsSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		private MachineSettings m_MachineSettings;
		private IJumpingWildsSideExperienceAnimationController m_AnimationController;
		
		private JumpingWildsSideExperienceWin m_PendingWin;

		public static readonly string ANIMATION_CONTROLLER_PREFAB_NAME = "JumpingWildsExperienceController";

		public void Start()
		{

		}
		
		/// <summary>
		/// The controller is loaded and wired here rather than in Start, so the displayer can play
		/// as soon as Create returns; the controller instance is not parented under context.
		/// </summary>
		public static ISideExperienceDisplayer Create(GameObject context, MachineSettings machine_settings)
		{
			JumpingWildsSideExperienceDisplayer displayer = context.AddComponent<JumpingWildsSideExperienceDisplayer>();

			GameObject animation_controller_prefab = ResourceManager.sharedManager.LoadPrefab(ANIMATION_CONTROLLER_PREFAB_NAME, machine_settings.MACHINE_TAG);
			GameObject animation_controller_object = (GameObject)GameObject.Instantiate(animation_controller_prefab);
			IJumpingWildsSideExperienceAnimationController animation_controller = animation_controller_object.GetComponent<IJumpingWildsSideExperienceAnimationController>();

			displayer.Init(machine_settings, animation_controller);

			return displayer;
		}

		/// <summary>
		/// Both fields must be set before DisplaySideExperience runs, since the spin-end sequence
		/// uses the controller and the settings.
		/// </summary>
		public void Init(MachineSettings machine_settings, IJumpingWildsSideExperienceAnimationController animation_controller)
		{
			m_MachineSettings = machine_settings;
			m_AnimationController = animation_controller;
		}
        
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return ;
        }

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.JUMPING_WILDS_WIN)
				{
					JumpingWildsSideExperienceWin jumpingWin = (JumpingWildsSideExperienceWin) win;

					if (jumpingWin.eventType == JumpingWildsSideExperienceWin.JumpingWildsSideExperienceWinEvent.SPIN_START){
						// onWinEnd should be invoked immediately in order to allow the next spin to be requested
						onWinEnd.Invoke(0);

						// The start animation begins after the flow has been released, so it can
						// overlap the request for the next spin.
						StartCoroutine(spinStartEvent((JumpingWildsSideExperienceWin)sideExperienceWin));
					}else {
						// At spin end, the delegate will be forwarded to the spin flow
						StartCoroutine(spinEndEvent((JumpingWildsSideExperienceWin)sideExperienceWin, onWinEnd));
					}
				}
			}
		}
		
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            return;
        }

		public void DisplaySideExperienceOnSpinEnd()
		{

		}

        public void DisplayInitialState(ResultSet spinResult)
        {
            return;
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.JUMPING_WILDS_WIN)
					return true;
			}
			return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
            return;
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

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }

		
		private IEnumerator spinEndEvent(JumpingWildsSideExperienceWin win, Action<long> onWinEnd) {
			// Symbols are switched only after the controller's end animation has finished.
			yield return StartCoroutine(m_AnimationController.SpinEndEvent(win));

			// switch the symbols
			foreach (JumpingWildsSideExperienceSymbolData symbol in win.symbols)
			{
				// Each listed symbol gets the WILD id, its sprite names and the machine's height
				// configuration.
				List<string> symbolSpritesList = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
				symbol.symbol.setSymbol((int)OddsData.SYMBOLS.WILD, symbolSpritesList, m_MachineSettings.HEIGHT_CONFIGURATION);
			}

			// Handle post symbol change
			yield return StartCoroutine(m_AnimationController.PostSymbolsTransformedEvent(win));

			// Reports 0, matching the win's amount, and only after both animations and the symbol
			// switch.
			onWinEnd.Invoke(0);
		}

		private IEnumerator spinStartEvent(JumpingWildsSideExperienceWin win) {
			// Runs the controller's routine on this component's coroutine runner.
			yield return StartCoroutine(m_AnimationController.SpinStartEvent(win));
		}
        
        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            return;
        }
    }
}
