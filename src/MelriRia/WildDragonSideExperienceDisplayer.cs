/*
 * Hosts the wild-dragon animation on the machine and plays it when given a wild-dragon win. Create
 * attaches the component and stores the machine settings, background and symbol collection. Start
 * then loads and instantiates the WildDragonExperience prefab, passes those objects to its
 * WildDragonAnimationController and hides it. DisplaySideExperience checks the win's types, shows
 * the dragon, shuffles the symbol order and runs either the one-symbol or the multi-symbol
 * animation; when that ends, onWinEnd receives the win amount and the dragon is hidden again. Most
 * other interface members are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{

	public class WildDragonSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		private MachineSettings _machineSettings;
		private WildDragonAnimationController _wildDragonAnimationController;
		private GameObject _background;
		private GameObject _symbolsCollection;

		public bool shouldDisableQuickSpin { get; set; }

		public bool shouldDisableStopSpin { get; set; }

		public void onBetUpPressed ()
		{

		}

		public void onBetDownPressed ()
		{

		}

		public void onMaxBetPressed ()
		{

		}

	    public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue {get; set;}
		
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
		}

		public void SetOnDisplayWinGain (Action<long> onWinGain)
		{
		}

		public void OnMachineExit()
		{
		}
		
		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings, GameObject background, GameObject symbolsCollection)
		{
			var component = parent.AddComponent<WildDragonSideExperienceDisplayer>();
			// Construct runs right after AddComponent, so the fields are set before Unity calls
			// Start on the new component.
			component.Construct(machineSettings, background, symbolsCollection);
			return component;
		}

		private void Construct(MachineSettings machineSettings, GameObject background, GameObject symbolsCollection)
		{
			_machineSettings = machineSettings;
			_background = background;
			_symbolsCollection = symbolsCollection;
		}

		private void Start()
		{
			GameObject wildDragonPrefab = ResourceManager.sharedManager.LoadPrefab("WildDragonExperience", _machineSettings.MACHINE_TAG);
			GameObject wildDragon = (GameObject)Instantiate(wildDragonPrefab);
			wildDragon.transform.parent = gameObject.transform;
			_wildDragonAnimationController = wildDragon.GetComponent<WildDragonAnimationController>();
			_wildDragonAnimationController.Init(_background, _symbolsCollection);
			_wildDragonAnimationController.SetMachineSettings(_machineSettings);

			// Because the object is inactive here, the controller's own Start, which registers the
			// frame callback, is put off until SetupWildDragon first activates it.
			_wildDragonAnimationController.gameObject.SetActive(false);
		}

		private void SetupWildDragon()
		{
			_wildDragonAnimationController.gameObject.SetActive(true);
		}
		public bool hasSideExperienceToDisplay(IWin win)
		{
			// The win type is checked before the cast to ISideExperienceWin, so other win kinds
			// return false without casting.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.WILD_DRAGON_WIN)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public void DisplaySideExperience (IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			DisplaySideExperienceCoroutine(win, onWinEnd);
		}
		
		private void DisplaySideExperienceCoroutine(IWin win, Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;

				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.WILD_DRAGON_WIN)
				{
					SetupWildDragon();
					WildDragonSideExperienceWin wildDragonWin = (WildDragonSideExperienceWin)win;
					List<WildDragonSideExperienceSymbolData> wildDragonExperience = wildDragonWin.getSymbolsSideExperienceData();
					
					// getSymbolsSideExperienceData returns a fresh copy, so shuffling it
					// randomizes the burn order and the stagger of the wild swaps without
					// reordering the list stored in the win.
					Shuffle (wildDragonExperience);

					List<Symbol> symbolsList = new List<Symbol>();
					foreach (WildDragonSideExperienceSymbolData symbolData in wildDragonExperience)
					{
						symbolsList.Add(symbolData.symbol);
					}


					// Reports the win amount first and then hides the dragon object.
					Action onSymbolAnimationCompleted = () => {
						onWinEnd(wildDragonWin.getWinAmount());
						_wildDragonAnimationController.gameObject.SetActive(false);
					};

					// Exactly one symbol uses the aimed build-up animation; any other count uses
					// the two-pass burn.
					if (symbolsList.Count == 1) {
						_wildDragonAnimationController.RunBuildUpBurnAnimation(symbolsList, onSymbolAnimationCompleted);
					} else {
						_wildDragonAnimationController.RunSymbolsBurnAnimation(symbolsList, onSymbolAnimationCompleted);
					}
				}
			}
			else
			{
				// Only a non-side-experience win is logged; a side-experience win of another
				// sub-type does nothing.
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}
		
		/// <summary>
		/// Fisher-Yates shuffle in place: for n from Count-1 down to 1, the element at n swaps with
		/// a random index from 0 to n. For example, with three items, index 2 swaps with one of 0
		/// to 2, then index 1 swaps with 0 or 1.
		/// </summary>
		private void Shuffle<T>(IList<T> list)  
		{  
			System.Random rng = new System.Random();  
			int n = list.Count;  
			while (n > 1) {  
				n--;  
				int k = rng.Next(n + 1);  
				T value = list[k];  
				list[k] = list[n];  
				list[n] = value;  
			}  
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
		}
		
		public void DisplaySideExperienceOnSpinEnd() {
		}
		public void DisplayInitialState(ResultSet spinResult)
		{
		}
		
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}
	}
}
