/*
 * Plays the Tornado Slots side experience as a MonoBehaviour that Create adds to the machine
 * object, loading its prefabs and sounds. For a tornado win, DisplaySideExperience picks one of
 * three paths. An after-lines win finishes at once. If any symbol requests a shuffle, the
 * whirlwind coroutine runs. Otherwise, lightning strikes toward the middle symbol when any middle
 * entry asks for a sticky transition. Each path ends by calling onWinEnd with 0 when it is given,
 * and other win types get no call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using System.Collections;

namespace MelriRia
{
	public class TornadoSlotsSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{

		// Centeral swaping object
		GameObject middleSymbol;

		GameObject m_LightninigShootPrefab;

		GameObject m_shuffleRespinIndicator;

		GameObject machine;

		MachineSettings machineSettings;

		AudioClip whirlwindFormSound;

		AudioClip whirlwindExplosion;

		AudioClip lightningStrike;

		public TornadoSlotsSideExperienceDisplayer()
		{
		}

		/// <summary>
		/// Creates the specified gameobject.
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="machineSettings">Machine settings.</param>
		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
		{
			// The displayer is a component, so it is added to the parent rather than created with
			// new. Construct then supplies the settings that the coroutines need.
			TornadoSlotsSideExperienceDisplayer displayer = parent.AddComponent<TornadoSlotsSideExperienceDisplayer>();
			displayer.Construct (machineSettings, parent);
			return displayer;
		}

		private void Construct(MachineSettings machineSettings, GameObject parent)
		{
			machine = parent;
			this.machineSettings = machineSettings;

			// GameObject.Find only returns an active object, so the middle symbol has to be active
			// when the displayer is created.
			middleSymbol = GameObject.Find ("MiddleSymbol");

			m_LightninigShootPrefab = ResourceManager.sharedManager.LoadPrefab("LightningShootPrefab", machineSettings.MACHINE_TAG);

			m_shuffleRespinIndicator = ResourceManager.sharedManager.LoadPrefab("ShuffleRespinIndicator", machineSettings.MACHINE_TAG);

			whirlwindExplosion = ResourceManager.sharedManager.LoadSound("whirlwind_explosion", machineSettings.MACHINE_TAG);
			whirlwindFormSound = ResourceManager.sharedManager.LoadSound("whirlwind_sound", machineSettings.MACHINE_TAG);
			lightningStrike = ResourceManager.sharedManager.LoadSound("lightning_strike", machineSettings.MACHINE_TAG);
		}

		/// <summary>
		/// Determines whether this instance has side experience to display the specified win.
		/// </summary>
		/// <returns><c>true</c> if this instance has side experience to display the specified win; otherwise, <c>false</c>.</returns>
		/// <param name="win">Win.</param>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin _win = (ISideExperienceWin)win;
				if (_win.getSideWinType() == SIDE_WIN_TYPE.TORNADO_SLOTS_WIN)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Displays the whirlwind or the sticky transition for the specified win.
		/// </summary>
		/// <param name="win">Win.</param>
		/// <param name="isStopSpinPressed">If set to <c>true</c> is stop spin pressed.</param>
		/// <param name="onWinEnd">On win end.</param>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin _win = (ISideExperienceWin)win;
				if (_win.getSideWinType() == SIDE_WIN_TYPE.TORNADO_SLOTS_WIN)
				{
					TornadoSlotsSideExperienceWin sideExperienceWin = (TornadoSlotsSideExperienceWin)win;

					// The after-lines win has no animation of its own, so it only reports a zero
					// win and returns.
					if(sideExperienceWin.isAfterLinesWin)
					{
						if (onWinEnd != null)
							onWinEnd(0);
						return;
					}

					List<TornadoSlotsSymbolData>  symbolData = sideExperienceWin.getSymbolsSideExperienceData();  

					// The whirlwind takes priority, and the sticky transition is only considered
					// when no symbol requests a shuffle.
					if (checkIfShouldRunWhirlWind(symbolData))
					{

						StartCoroutine(this.startWhirlWindAnimation(onWinEnd, symbolData));
						return;
					}

					bool shouldRunStickyTransition = false;
					List<TornadoSlotsMiddleSymbolData>  middleSymbolData = sideExperienceWin.getMiddleSideExperienceData();  

					// The scan continues after a match, and any single flagged middle entry
					// selects the sticky transition.
					foreach(TornadoSlotsMiddleSymbolData middle in middleSymbolData)
					{
						if(middle.shouldRunStickyTransition)
						{
							shouldRunStickyTransition = true;
						}
					}

					if(shouldRunStickyTransition)
					{
						StartCoroutine(this.runStickyTransitionAnimation(sideExperienceWin.getTornadoStickySymbolsData(), onWinEnd));
					}
					else
					{
						if (onWinEnd != null)
							onWinEnd(0);
					}
				}
			}
		}


		/// <summary>
		/// The whirlwind runs for about 5.05 s in total (0.7 + 0.7 + 0.15 + 0.35 + 1.65 + 0.2 + 0.3
		/// + 1) before reporting a zero win. The shuffle indicator chain is built here but only
		/// played after the first 0.7 s pause.
		/// </summary>
		private IEnumerator startWhirlWindAnimation(Action<long> onWinEnd,List<TornadoSlotsSymbolData>  symbolsSideExperienceData)
		{
			GameObject shuffleIndicator = UnityEngine.Object.Instantiate<GameObject> (m_shuffleRespinIndicator);
			GoTweenChain shuffleIndicChain = new GoTweenChain ();
			// Three relative moves: 0.25 s, then 1.5 s, then 0.25 s.
			shuffleIndicChain.append (shuffleIndicator.transform.positionTo (0.25f, new Vector3 (975, 0, 0), true));
			shuffleIndicChain.append (shuffleIndicator.transform.positionTo (1.5f, new Vector3 (50, 0, 0), true));
			shuffleIndicChain.append (shuffleIndicator.transform.positionTo (0.25f, new Vector3 (975, 0, 0), true));

			foreach (TornadoSlotsSymbolData data in symbolsSideExperienceData)
			{
				// Only symbols whose original identifier matches this literal get the lightning
				// pre-animation. They are pulled 8 units toward negative z, pulse to 1.2 scale for
				// 0.2 s, hold for 1 s, and shrink back.
				if(data.originalItemIdentifier == "NORMAL_1")
				{
					// Show all the lightning shit here
					data.swappingSymbol.transform.position += new Vector3(0, 0, -8);
					
					GoTweenChain chain = new GoTweenChain ();
					chain.append (data.swappingSymbol.gameObject.transform.scaleTo (0.2f, new Vector3 (1.2f, 1.2f, 1), false));
					chain.appendDelay (1f);
					chain.append (data.swappingSymbol.gameObject.transform.scaleTo (0.2f, Vector3.one, false));
					chain.play ();

					// The swapping symbol must carry SoundHolder and
					// TornadoSlotsSwappingSymbolAnimation components, and its sound starts 0.2 s
					// after the pulse begins.
					StartCoroutine (this.playEffectAfterDelay(data.swappingSymbol.GetComponent<SoundHolder>().sound));
					StartCoroutine (data.swappingSymbol.GetComponent<TornadoSlotsSwappingSymbolAnimation>().runLightningAnimation());
				}
			}

			yield return new WaitForSeconds (0.7f);

			shuffleIndicChain.play ();

			yield return new WaitForSeconds (0.7f);

			// The vortex effect is started and stopped 0.15 s later, followed by a further 0.35 s
			// wait before symbols are pulled in.
			TornadoSlotsVortexAnimator animator = machine.gameObject.GetComponentInChildren<TornadoSlotsVortexAnimator> ();
			StartCoroutine (animator.startVortexAnimation());

			SoundManager.sharedManager().playEffect(whirlwindFormSound);

			yield return new WaitForSeconds (0.15f);

			animator.stopVortexAnimation();

			yield return new WaitForSeconds (0.35f);

			TornadoSlotsVortexScript[] vortexScripts = machine.gameObject.GetComponentsInChildren<TornadoSlotsVortexScript>();

			foreach (TornadoSlotsSymbolData data in symbolsSideExperienceData)
			{
				// Each symbol goes to a vortex chosen at random, so several symbols can share one
				// vortex.
				int randomVortex = UnityEngine.Random.Range(0, vortexScripts.Length);

				// Setting parent keeps the world position, so the localPosition read next is
				// relative to the chosen vortex.
				data.swappingSymbol.transform.parent = vortexScripts[randomVortex].gameObject.transform;

				float radius = 50.0f;

				var OutVector = Vector3.zero - data.swappingSymbol.transform.localPosition;
				// This equals the symbol's local direction scaled to the radius. For example,
				// local position (100, 0, 0) gives a target of (50, 0, 0); a symbol already at the
				// vortex center gets the zero vector.
				var postionOnRadius = -OutVector.normalized * radius;

				var moveInnerTween = data.swappingSymbol.transform.localPositionTo (UnityEngine.Random.Range (1.5f, 1.5f), postionOnRadius);

				float randomRotation = UnityEngine.Random.Range(50.0f, 360.0f);

				moveInnerTween.easeType = GoEaseType.SineIn;

				var rotationTweenForSymbol = data.swappingSymbol.transform.localRotationTo(0.5f, new Vector3(0, 0, randomRotation), true);
				var scaleDownTween = data.swappingSymbol.transform.scaleTo(0.25f, new Vector3(0.5f, 0.5f, 1), false);

				// All three tweens start at time 0: the 0.5 s spin by a random 50–360 degrees, the
				// 0.25 s shrink to half size, and the 1.5 s SineIn move.
				GoTweenFlow flow = new GoTweenFlow ();
				flow.insert (0, rotationTweenForSymbol);
				flow.insert (0, scaleDownTween);
				flow.insert (0, moveInnerTween);
				flow.play ();
			}

			foreach(TornadoSlotsVortexScript vortex in vortexScripts)
			{
				vortex.startRotationSequence();
			}

			yield return new WaitForSeconds (1.65f);

			// The explosion fires 1.65 s after the vortices start rotating.
			animator.runExplosionAnimation();

			yield return new WaitForSeconds (0.2f);

			foreach (TornadoSlotsSymbolData data in symbolsSideExperienceData)
			{
				// Each swapping symbol is re-parented under its result symbol's sprite and shows
				// that sprite's image. It then eases back to unit scale and local offset (0, 0,
				// -0.1) over 0.3 s, which the following 0.3 s wait matches.
				data.swappingSymbol.transform.parent = data.symbol.sprite.gameObject.transform;

				data.swappingSymbol.GetComponentInChildren<tk2dSprite>().SetSprite(data.symbol.sprite.spriteId);

				data.swappingSymbol.transform.localRotation = Quaternion.Euler(0, 0, 0);
				Go.addTween (data.swappingSymbol.transform.scaleTo (0.3f, Vector3.one, false));
				Go.addTween (data.swappingSymbol.transform.localPositionTo (0.3f, Vector3.zero + new Vector3 (0, 0, -0.1f), false));
			}

			yield return new WaitForSeconds (0.3f);

			foreach (TornadoSlotsSymbolData data in symbolsSideExperienceData)
			{
				// The result symbol's sprite is set back to opaque white before its swapping copy
				// is destroyed.
				data.symbol.GetComponentInChildren<tk2dSprite> ().color = new Color(1, 1, 1, 1);
				Destroy (data.swappingSymbol);
			}

			Destroy (shuffleIndicator);

			yield return new WaitForSeconds (1f);
			if(onWinEnd != null)
				onWinEnd(0);
		}

		/// <summary>
		/// Each data entry gets one lightning strike 0.5 s apart, plus a final 0.5 s wait; for
		/// example, 3 entries take 2.0 s before onWinEnd.
		/// </summary>
		private IEnumerator runStickyTransitionAnimation(List<TornadoSlotsStickyTransitionSymbolData> datalist, Action<long> onWinEnd)
		{
			foreach (TornadoSlotsStickyTransitionSymbolData data in datalist)
			{
				GameObject lightning_object = Instantiate (m_LightninigShootPrefab);
				// Passing false keeps the prefab's local transform, so the lightning starts at the
				// symbol's own position.
				lightning_object.transform.SetParent (data.symbol.transform, false);
				
				Vector3 distance_vec = middleSymbol.transform.position - lightning_object.transform.position;
				float distance = distance_vec.magnitude;
				// atan2 gives the angle toward the middle symbol in radians, and 57.29578 converts
				// it to degrees for the z rotation.
				float rotation = 57.29578f * Mathf.Atan2(distance_vec.y, distance_vec.x);
				// Scales the bolt's length to the distance: 500 units gives x scale 1.0, and 250
				// units gives 0.5.
				float scale_ratio = (distance / 250.0f) * 0.5f;
				
				lightning_object.transform.localRotation = Quaternion.Euler(0,0,rotation); 
				lightning_object.transform.localScale = new Vector3(scale_ratio, 1, 1);
				
				// Each bolt is destroyed after 0.5 s, the same as the wait before the next strike.
				Destroy(lightning_object, 0.5f);
				SoundManager.sharedManager().playEffect(lightningStrike);

				yield return new WaitForSeconds (0.5f);
			}
			
			yield return new WaitForSeconds (0.5f);
			if(onWinEnd != null)
				onWinEnd(0);
		}

		private IEnumerator playEffectAfterDelay(AudioClip sound)
		{
			yield return new WaitForSeconds (0.2f);
			SoundManager.sharedManager().playEffect (sound);
		}

		/// <summary>
		/// Returns true on the first entry that requests a shuffle, and false for an empty list.
		/// </summary>
		private bool checkIfShouldRunWhirlWind(List<TornadoSlotsSymbolData>  symbolsSideExperienceData)
		{
			foreach (TornadoSlotsSymbolData data in symbolsSideExperienceData)
			{
				if(data.shouldRunSymbolShuffleExperience)
				{
					return true;
				}
			}
			return false;
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{

		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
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

		/// <summary>
		/// Leaving the machine never prompts about lost progress.
		/// </summary>
		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		/// <summary>
		/// Gets the stage data by context.
		/// </summary>
		/// <returns>The stage data by context.</returns>
		/// <param name="context">Context.</param>
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			// No stage data is provided for any context.
			return null;
		}

		/// <summary>
		/// Raises the machine exit event.
		/// </summary>
		public void OnMachineExit()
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

		/// <summary>
		/// Gets or sets the add screen to screen launching queue.
		/// </summary>
		/// <value>The add screen to screen launching queue.</value>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="ISideExperienceDisplayer: ShouldDisableQuickSpin"/> should disable quick spin.
		/// </summary>
		/// <value><c>true</c> if should disable quick spin; otherwise, <c>false</c>.</value>
		/// <value><c>false</c> if should enable quick spin; otherwise, <c>true</c>.</value>
		public bool shouldDisableQuickSpin { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="ISideExperienceDisplayer: ShouldDisableStopSpin"/> should disable stop spin.
		/// </summary>
		/// <value><c>true</c> if should disable stop spin; otherwise, <c>false</c>.</value>
		/// <value><c>false</c> if should enable stop spin; otherwise, <c>true</c>.</value>
		public bool shouldDisableStopSpin { get; private set; }

		/// <summary>
		/// Changes to auto-spin have no effect on this side experience.
		/// </summary>
		public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
		{
		}
	}
}
