/*
 * Builds the slot machine's display and relays its spin events. The static Create makes a
 * GameObject under the given parent, adds this component and calls Construct. Construct finds or
 * makes the ReelSystem, picks a line animator, and pairs a spin animator with a SpinDirector
 * chosen from the settings. It then subscribes to the director's events and relays each one
 * through this view's own events and delegates. When a spin ends, the view asks onNextSpinRequest
 * for another result and shows it, or raises onSpinEnd when none is left. Most public methods
 * forward to the SpinDirector, so Construct must have run before any of them is called.
 */
using System;
using System.Linq;
using UnityEngine;
using Vectrosity;
using MelriRia;


	// The MachineView is a UI component that is responsible for the following:
	// Instantiating the ReelSystem that belongs to it
	// Composing of the MachineView with the SpinAnimator and SpinDirector.
	// Receiving event notifications from the SpinDirector that a change in state has occured.
	public class MachineView : MonoBehaviour
	{       
		public delegate void winCallback(IWin win); 
		public delegate void spinStartCallback (ISpinResult spinResult);
		public delegate void OnDisplayResult(ISpinResult spinResult);
		public delegate void spinEndCallback ();
		public delegate void OnStopSpinAvailable();
		public delegate ISpinResult OnNextSpinRequest();
		public delegate void OnSpinAnimationEnd();
		/// <summary>
		/// A plain delegate rather than an event. animationEnd(spinResult, speed) calls it without
		/// a null check, so it must be assigned before the first spin finishes. Returning null ends
		/// the chain of spins.
		/// </summary>
		public OnNextSpinRequest onNextSpinRequest;

		/// <summary>
		/// onPauseSpotEnter invokes this without a null check, so it must be set whenever the
		/// director can reach a pause spot.
		/// </summary>
		public System.Action onPauseSpot;
		
		/// <summary>
		/// onDisplayResult, onWin, onSpinEnd and onSpinStart are raised without null checks and
		/// need a subscriber. onStopSpinAvailable and onSpinAnimationEnd are checked before they
		/// are raised.
		/// </summary>
		public event OnDisplayResult onDisplayResult;
		public event winCallback onWin;
		public event spinEndCallback onSpinEnd;
		public event spinStartCallback onSpinStart;
		public event OnStopSpinAvailable onStopSpinAvailable;
		public event OnSpinAnimationEnd onSpinAnimationEnd;
		

		/// <summary>
		/// Holds one world point per column: the top edge of the reel's first symbol, captured in
		/// Construct. CurrentFirstVisibileSymbolOnReel uses its y as that reel's visibility border.
		/// </summary>
		private Vector3[] symbolVisibilityStartingPoint;
		private ISpinAnimator spinAnimator;
		private ILineAnimator m_LineAnimator;
        private SpinDirector spinDirector;
        private ReelSystem reelSystem;
        private float symbolHeight;
		private MachineTableDimensions machineDimensions;
		private MachineSettings machineSettings;

		public GameObject ScatterTorchRight;
		public GameObject ScatterTorchLeft;

		/// <summary>
		/// Filled only when scatterTorches is on, from the last symbolList entry of the first and
		/// last reels.
		/// </summary>
		private Vector3 rightLowerSymbolPosition;
		private Vector3 leftLowerSymbolPosition;
		
		/// <summary>
		/// The parent is set before Construct because Construct searches the parent's children for
		/// an existing ReelSystem.
		/// </summary>
		public static MachineView Create(MachineSettings machineSettings,Transform parent)
		{
			GameObject machineViewGameObject = new GameObject("MachineView");
			machineViewGameObject.transform.parent = parent;
			
			MachineView machineView = machineViewGameObject.AddComponent<MachineView>();
			machineView.Construct(machineSettings);
			
			return machineView;
		}
		private void Construct(MachineSettings machineSettings)
		{   
			this.machineSettings = machineSettings;
			// Reuses a ReelSystem found anywhere under the parent. Otherwise a new one is created
			// as a child of this view.
			reelSystem = this.transform.parent.GetComponentInChildren<ReelSystem>();
			if(reelSystem == null)
			{
				GameObject reelSystemGameObject = new GameObject("ReelSystem");
				reelSystemGameObject.transform.parent = this.transform;
				reelSystem = reelSystemGameObject.AddComponent<ReelSystem>();
			}

			// Construct is called on both a found and a newly created reel system.
			reelSystem.Construct(machineSettings);

			// Created before any spin director, because each director's Construct receives it.
			m_LineAnimator = createLineAnimator();

			// The custom animator takes precedence over MACHINE_TYPE. One must already exist in
			// the scene, because FindObjectOfType returns null otherwise and the Construct call
			// then throws.
			if (machineSettings.SpecialEffects.hasCustomSpinAnimator)
			{
				CustomSpinAnimator customSpinAnimator = CustomSpinAnimator.FindObjectOfType<CustomSpinAnimator>() as CustomSpinAnimator;
				customSpinAnimator.Construct(reelSystem,machineSettings);
				spinAnimator = customSpinAnimator;

				GameObject spinDirectorGameObject = new GameObject("SpinDirector");
				spinDirector = spinDirectorGameObject.AddComponent<SpinDirector>();
				spinDirector.Construct(spinAnimator,m_LineAnimator,reelSystem,machineSettings);
				spinDirector.transform.parent = this.transform;
			}
			else if (machineSettings.MACHINE_TYPE == MachineType.UNKNOWN||machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
			{
				GameObject spinAnimatorGameObject = new GameObject("SpinAnimator");
				SpinAnimator classicSpinAnimator = spinAnimatorGameObject.AddComponent<SpinAnimator>();
				classicSpinAnimator.Construct(reelSystem, machineSettings);
				spinAnimatorGameObject.transform.parent = this.transform;
				
				spinAnimator = classicSpinAnimator;
				
				GameObject spinDirectorGameObject = new GameObject("SpinDirector");
				spinDirector = spinDirectorGameObject.AddComponent<SpinDirector>();
				spinDirector.Construct(spinAnimator,m_LineAnimator,reelSystem,machineSettings);
				spinDirector.transform.parent = this.transform;
			}
			else if (machineSettings.MACHINE_TYPE == MachineType.CASCADE)
			{
				// The cascading animator is a plain object rather than a component. The director
				// is a CascadingSpinDirector, added by type and used through its SpinDirector
				// base.
				spinAnimator = new CascadingSpinAnimator(reelSystem,machineSettings);
				
				GameObject spinDirectorGameObject = new GameObject("CascadingSpinDirector");
				spinDirector = spinDirectorGameObject.AddComponent(typeof(CascadingSpinDirector)) as SpinDirector;
				spinDirector.Construct(spinAnimator,m_LineAnimator,reelSystem,machineSettings);
				spinDirector.transform.parent = this.transform;
			}
			
			// Needs one of the branches above to have set spinDirector. A machine type outside the
			// three handled leaves it null, and this line throws. onSpinEnd and spinAnimationEnd
			// both name animationEnd; the compiler binds each one to the overload whose parameters
			// match that event's delegate type.
			spinDirector.onSpinEnd += animationEnd;
			spinDirector.onSpinStart += animationStart;
			spinDirector.displaySpinResultCallBack += onDisplaySpinResult;
			spinDirector.onWinCallBack += OnWin;
			spinDirector.onStopSpinCanBePerformedEvent += OnStopSpinAvailableToPerform;
			spinDirector.spinAnimationEnd += animationEnd;
			spinDirector.onPauseSpotEnter += onPauseSpotEnter; 
			
			//  for scatter effect
			machineDimensions = machineSettings.GetMachineTableDimensions();
			// Sized by column count before setSymbolVisibilityStartingPoint fills it, one entry
			// per reel.
			symbolVisibilityStartingPoint = new Vector3[machineDimensions.numOfColumns];
			this.setSymbolVisibilityStartingPoint();

			

			if (machineSettings.SpecialEffects.scatterTorches)
			{
				MachineTableDimensions tableDim = machineSettings.GetMachineTableDimensions();
				// These positions are read once here. setScatterEffect later offsets them by the
				// symbols' current sprite bounds.
				leftLowerSymbolPosition = getReelSystem().reelsList[0].symbolList[tableDim.numOfRows-1].gameObject.transform.position;
				rightLowerSymbolPosition = getReelSystem().reelsList[tableDim.numOfColumns-1].symbolList[tableDim.numOfRows-1].gameObject.transform.position;
			}
			// end
		}

		/// <summary>
		/// VEGAS selects the particle trail animator. Every other value falls back to LineAnimator.
		/// </summary>
		ILineAnimator createLineAnimator()
		{
			switch (machineSettings.SpecialEffects.lineAnimatorType)
			{
			case SpecialEffectsConfiguration.LineAnimatorType.VEGAS:
				return new ParticleDistanceTrailLineAnimator(reelSystem, machineSettings);
			default: 
				return new LineAnimator(reelSystem, machineSettings);
			}
		}

		public void handleInitialData (ResultSet resultSet)
		{
			spinAnimator.handleInitialresultSetData (resultSet);
		}

		/// <summary>
		/// The early return also guarantees the corner positions were captured in Construct. Each
		/// torch is created lazily on the first call and parented here, so later calls only toggle
		/// emission. The left torch is offset by half the symbol's size to the left and down. For
		/// example, a stored position of (2,1,0) with extents (0.5,0.4) places it at (1.5,0.6,0).
		/// The right torch adds the x extent instead of subtracting it.
		/// </summary>
		public void setScatterEffect(bool onOff)
		{
			if (!machineSettings.SpecialEffects.scatterTorches)
				return;

			MachineTableDimensions tableDim = machineSettings.GetMachineTableDimensions();

			if (ScatterTorchLeft == null) 
			{
				ScatterTorchLeft = MonoBehaviour.Instantiate (Resources.Load ("Prefabs/Effect/SparkelsOnScatter")) as GameObject;
				Symbol symbol = getReelSystem().reelsList [0].symbolList [tableDim.numOfRows-1];
				ScatterTorchLeft.gameObject.transform.position = new Vector3(leftLowerSymbolPosition.x- symbol.sprite.GetUntrimmedBounds().extents.x, leftLowerSymbolPosition.y- symbol.sprite.GetUntrimmedBounds().extents.y, leftLowerSymbolPosition.z);
				ScatterTorchLeft.transform.parent =  this.transform ;

			}
			
			if (ScatterTorchRight == null) 
			{
				ScatterTorchRight = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Effect/SparkelsOnScatter")) as GameObject ;
				Symbol symbol = getReelSystem().reelsList [tableDim.numOfColumns-1].symbolList [tableDim.numOfRows-1];
				ScatterTorchRight.gameObject.transform.position = new Vector3(rightLowerSymbolPosition.x + symbol.sprite.GetUntrimmedBounds().extents.x, rightLowerSymbolPosition.y- symbol.sprite.GetUntrimmedBounds().extents.y,rightLowerSymbolPosition.z);
				ScatterTorchRight.transform.parent = this.transform ;
			}

			// Emission is switched on every child ParticleSystem of both torches, including nested
			// ones.
			if (onOff) 
			{

				foreach (ParticleSystem particles in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = true;
				}
				foreach (ParticleSystem particles in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = true;
				}
			} 
			else
			{
				foreach (ParticleSystem particles in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = false;
				}
				foreach (ParticleSystem particles in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = false;
				}
			}
		}

		/// <summary>
		/// Each point's y is the symbol centre plus the renderer's half height, which is the top
		/// edge. For example, a centre y of 3 with extents.y of 0.5 gives 3.5.
		/// </summary>
		private void setSymbolVisibilityStartingPoint()
		{
			MachineTableDimensions dimesnions = machineSettings.GetMachineTableDimensions();
			
			for(int i=0;i<dimesnions.numOfColumns;i++)
			{
				Symbol symbol = reelSystem.reelsList[i].symbolList[0];
				Bounds bounds = symbol.sprite.GetComponent<Renderer>().bounds;
				symbolVisibilityStartingPoint[i] = new Vector3(symbol.transform.position.x, symbol.transform.position.y + bounds.extents.y, symbol.transform.position.z);
			}
		}
		
		private void onPauseSpotEnter()
		{
			onPauseSpot();
		}
		
		private void OnWin(IWin win)
		{
			onWin(win);
		}
		private void onDisplaySpinResult(ISpinResult spinResult)
		{
			onDisplayResult (spinResult);
		}
		public void setIsAutoSpinOn(bool isAutoSpinOn)
		{
			this.spinDirector.setIsAutoSpinOn (isAutoSpinOn);
		}
		public ReelSystem getReelSystem()
		{
			return this.reelSystem;
		}
		
		/// <summary>
		/// Handles the end of a spin. Each further result from onNextSpinRequest is shown with
		/// WAIT_FOR_LINE_DISPLAY, so queued results play one after another. onSpinEnd fires only
		/// when the request returns null.
		/// </summary>
		void animationEnd(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
		{
			ISpinResult nextSpin = onNextSpinRequest();

			if(nextSpin != null)
			{
				show (nextSpin,DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY, speed);
			}
			else
			{
				onSpinEnd ();
			}
		}

		void animationStart(ISpinResult spinResult)
		{
			onSpinStart (spinResult);
		}
		
		/// <summary>
		/// The parameterless overload only relays the animation end and does not chain further
		/// spins.
		/// </summary>
		void animationEnd()
		{
			if(onSpinAnimationEnd != null)
				onSpinAnimationEnd();
		}
		
		public bool isPaused()
		{
			return this.spinDirector.isPaused ();
		}
		
		private void OnStopSpinAvailableToPerform()
		{
			if(onStopSpinAvailable != null)
				onStopSpinAvailable();
		}
		
		/// <summary>
		/// Pauses are keyed by a string. The parameterless Pause and Continue both use "DEFAULT",
		/// so they pair with each other but not with calls that pass a custom key.
		/// </summary>
		public void Pause(string PauseKey)
		{
			this.spinDirector.Pause(PauseKey);
		}
		public void Pause()
		{
			this.Pause("DEFAULT");
		}
		public void Continue(string PauseKey)
		{
			this.spinDirector.Continue(PauseKey);
		}

		public void Continue()
		{
			this.Continue("DEFAULT");
		}

		public void showSymbols (SymbolsArray symbolsToShow)
		{
			reelSystem.showSymbols (symbolsToShow);
		} 

        public void show(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed)
		{
            this.spinDirector.startSpin(spinResult, displayBehaviour, speed);
		}

		public void changeSpinResult(ISpinResult spinResult)
		{
			this.spinDirector.changeSpinResult(spinResult);
		}

		public void StopWinCoroutine()
		{   
			this.spinDirector.StopWinCoroutine ();
		}

		public void ShowAllActiveLines(int heighestActiveLine)
		{
			this.spinDirector.ShowAllActiveLines(heighestActiveLine);
		}

		/// <summary>
		/// Acts only on a moving reel. It passes the index of that reel's first visible strip
		/// symbol, which can be -1.
		/// </summary>
		public void StopReelMovement (int reelIndex)
		{
			if (spinDirector.IsCurrentReelMoving (reelIndex))
			{
				spinDirector.StopReelMovement (reelIndex,CurrentFirstVisibileSymbolOnReel(reelIndex));
			}
		}

		public bool IsSpinAnimationInProgress()
		{
			return spinDirector.canStopAnimationInProgress();
		}

		public bool IsDisplayingLineResults()
		{
			return spinDirector.IsDisplayingLines ();
		}

		public bool IsDisplayingWinResults()
		{
			return spinDirector.IsDisplayingWins ();
		}

        /// <summary>
        /// Uses NORMAL display behaviour. Chained spins from animationEnd use WAIT_FOR_LINE_DISPLAY
        /// instead.
        /// </summary>
        public void show(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
        {
            this.show(spinResult, DirectorDisplayBehaviour.NORMAL, speed);
		}

        void Update()
        {
           
        }

		public bool hasSpecialResultToDisplay()
		{
			return this.spinDirector.hasSpecialResultToDisplay ();
		}

		public void overrideSpinSpeedThisSpin(SPIN_SPEED_SETTINGS speed)
		{
			this.spinDirector.overrideSpinSpeedThisSpin (speed);
		}

		//Helpers
		public int CurrentFirstVisibileSymbolOnReel(int reelIndex)
		{
			Reel currentReel = reelSystem.reelsList[reelIndex];
			for(int i = 0; i < currentReel.stripList.Count; i++)
			{
				Symbol symbol = currentReel.stripList[i];
				float symbolLowerEdge = symbol.sprite.transform.position.y - symbol.sprite.GetComponent<Renderer>().bounds.extents.y;
				float visibilityBorder = symbolVisibilityStartingPoint[reelIndex].y;
				if(symbolLowerEdge < visibilityBorder)
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Unity calls this when the GameObject is destroyed. The line animator's data is cleared
		/// here because the line animator is a plain object, not a component.
		/// </summary>
		void OnDestroy()
		{
			m_LineAnimator.ClearData();
		}
        
    }
