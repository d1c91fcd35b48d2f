using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class JadeDragonStickyController : MonoBehaviour, IStickySymbolAnimator
	{
		[SerializeField]
		private GameObject m_StickyWildPrefab;

		/// <summary>
		/// Wilds created on this or earlier spins; kept until a symbol marks the end of the
		/// experience.
		/// </summary>
		private List<StickySymbolHolder> m_PendingStickyWilds = new List<StickySymbolHolder>(15);

		private StickyState currentState = StickyState.NOT_RUNNING;

		/// <summary>
		/// Order matters: wilds are created first, reel symbols then take their animation, and only
		/// afterwards is the list handed to the reel and cleared. onCompletion is called
		/// synchronously every time.
		/// </summary>
		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
		{
			//Create the sticky wilds first
			foreach(StickySymbolsSideExperienceSymbolData symbolExperience in symbolsSideExperienceData)
			{
				if(symbolExperience.shouldBecomeSticky)
				{
					//Create the sticky wild
					GameObject stickyWildObject = GameObject.Instantiate(m_StickyWildPrefab) as GameObject;
					
					//Set it position
					stickyWildObject.transform.position = symbolExperience.symbol.transform.position + new Vector3(0.0f, 0.0f, 4.5f);
					stickyWildObject.transform.parent = this.transform;
					
					//if the current state is none then the current step must be the first spin
					if(currentState == StickyState.NOT_RUNNING)
					{
						currentState = StickyState.FIRST_SPIN;
					}
					else if(currentState == StickyState.FOLLOW_UP_SPIN)
					{
						// Wilds created on the first spin start their particles in OnSpinEnd
						// instead.
						StartParticles(stickyWildObject);
					}
					
					//Keeping reference of the sticky wild
					m_PendingStickyWilds.Add(new StickySymbolHolder(stickyWildObject, null, symbolExperience.row, symbolExperience.column));
				}
			}

			//Replace the symbols being used
			foreach(StickySymbolsSideExperienceSymbolData symbolExperience in symbolsSideExperienceData)
			{
				//Cant replace the first column
				if(symbolExperience.column == 0)
				{
					continue;
				}

				//Find if there is a pending sticky wild which takes place of the symbol
				foreach(StickySymbolHolder pendingSticky in m_PendingStickyWilds)
				{
					//Replace the symbol if it was a new wild in the result
					if(pendingSticky.column == symbolExperience.column && pendingSticky.row == symbolExperience.row)
					{
						symbolExperience.symbol.setAnimatedSymbol(pendingSticky.sticky_sprite.GetComponent<IAnimatedSymbol>());
					}
				}
			}

			foreach(StickySymbolsSideExperienceSymbolData symbolExperience in symbolsSideExperienceData)
			{
				//Experience will end if this is set
				if(symbolExperience.shouldEndExperience)
				{
					//We are leaving add the wild to the reel objects
					foreach(StickySymbolHolder pendingSticky in m_PendingStickyWilds)
					{
						// Hands ownership of the wilds to the reel before the list is cleared.
						symbolExperience.reelObject.addReelObject(pendingSticky.sticky_sprite);
					}

					foreach(StickySymbolHolder pendingSticky in m_PendingStickyWilds)
					{
						ParticleSystem[] particleSystems = pendingSticky.sticky_sprite.GetComponentsInChildren<ParticleSystem>();

						//We are leaving there fore the particle systems by now should have stopped, stop anything which is left over
						foreach(ParticleSystem particle in particleSystems)
						{
							particle.Stop();
						}
					}

					m_PendingStickyWilds.Clear();
					if(currentState != StickyState.NOT_RUNNING)
					{
						currentState = StickyState.END_SPIN;
					}
					// Only the first symbol flagged to end is acted on.
					break;
				}
			}

			//Invoke action complete
			onCompletion();
		}

		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
		{
			yield break;
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
		}

		public void setReelSystemForAnimation(ReelSystem reelsystem)
		{
		}

		private enum StickyState
		{
			NOT_RUNNING,
			FIRST_SPIN,
			FOLLOW_UP_SPIN,
			END_SPIN
		}

		private void StartParticles(GameObject objectWithParticles)
		{
			ParticleSystem[] particleSystems = objectWithParticles.GetComponentsInChildren<ParticleSystem>();
			
			foreach(ParticleSystem particle in particleSystems)
			{
				particle.Play();
			}
		}

		/// <summary>
		/// Advances the state machine: FIRST_SPIN goes to FOLLOW_UP_SPIN after starting idle
		/// particles, END_SPIN goes back to NOT_RUNNING.
		/// </summary>
		public void OnSpinEnd()
		{
			//on the first spin start particle for all sticky idle on the first spin
			if(currentState == StickyState.FIRST_SPIN)
			{
				foreach(StickySymbolHolder pendingStickyWild in m_PendingStickyWilds)
				{
					StartParticles(pendingStickyWild.sticky_sprite);
				}
				currentState = StickyState.FOLLOW_UP_SPIN;
			}
			//At end you spin reset to false that we are still running, the animators will continue playing
			if(currentState == StickyState.END_SPIN)
			{
				currentState = StickyState.NOT_RUNNING;
			}
		}
	}
}
