/*
 * Plays the on-screen animation for symbol-swapping marks and reports back through a callback when
 * it ends. The swapping method is read from the first entry of the list and picks one of two
 * paths. Uniform and non-uniform entries share one GoTweenFlow that cross-fades swapping overlays
 * onto landed sprites and destroys the overlays when the flow completes. Singular entries each run
 * their own chain of fade-out, sprite change and fade-in. SetMachineSettings has to be called
 * before a singular run, because that path reads sprite names from the settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia{
	public class SymbolSwappingAnimationController : MonoBehaviour {
		
		/// <summary>
		/// Optional; when it is null, no extra transition effect is spawned over swapped symbols.
		/// </summary>
		public GameObject transitionPrefab;
	    public GameObject singularTransitionPrefab;
		
		public AudioClip singularTransitionSound;

		/// <summary>
		/// Holds the overlay objects of the current uniform or non-uniform run until its flow
		/// completes; it is created in Awake so it exists before any run.
		/// </summary>
		private List<GameObject> replacingSymbolsToDestroy;
		private MachineSettings m_machineSettings;

		void Awake(){
			replacingSymbolsToDestroy = new List<GameObject> ();
		}

		public void SetMachineSettings(MachineSettings machineSettings){
			m_machineSettings = machineSettings;
		}

		/// <summary>
		/// Only the first entry is read, so a mixed list is animated entirely in that entry's
		/// method; an empty list gives NONE.
		/// </summary>
		private e_swappingMethod getSymbolSwappingMethod(List<SymbolSwappingSideExperienceSymbolData> symbolsList){
			if(symbolsList.Count > 0){
				return symbolsList[0].swappingMethod;
			}
			return e_swappingMethod.NONE;
		}

		public void RunSymbolSwappingAnimation(List<SymbolSwappingSideExperienceSymbolData> symbolsList, System.Action onCompletion){

			e_swappingMethod swappingMethod = getSymbolSwappingMethod (symbolsList);

			// With NONE, which includes an empty list, neither branch runs and onCompletion is not
			// invoked.
			if (swappingMethod.Equals (e_swappingMethod.NON_UNIFORM) || swappingMethod.Equals (e_swappingMethod.UNIFORM)) {
				GoTweenFlow flow = new GoTweenFlow ();
				
				foreach (SymbolSwappingSideExperienceSymbolData data in symbolsList) {
					if (data.shouldChangeSymbol) {
						GameObject symbolGameObject = data.swappingSymbol;
						
						if (transitionPrefab != null) {
							// The effect appears 0.5 s after the start, which is the same moment
							// the cross-fades are inserted at in the flow.
							StartCoroutine(runTransitionOnPosition(symbolGameObject.transform.position));
						}
						
						replacingSymbolsToDestroy.Add (symbolGameObject);
						symbolGameObject.GetComponent<tk2dSpriteAnimator> ().Play ();
						
						if (symbolGameObject.GetComponent<SoundHolder> () != null) {
							SoundManager.sharedManager ().playEffectFromClip (symbolGameObject.GetComponent<SoundHolder> ().sound);
						}
						
						// The landed sprite, hidden while the swapping overlay plays, fades back to
						// full while the overlay fades to 0, giving a cross-fade.
						GoTween fadingOut = data.symbol.sprite.GetComponent<tk2dSprite> ().Fade (0.5f, 1.0f);
						GoTween fadingIn = symbolGameObject.GetComponent<tk2dSprite> ().Fade (0.5f, 0);
						
						// Both tweens are inserted at 0.5 s in the flow, so all marked symbols
						// cross-fade together.
						flow.insert (0.5f, fadingOut);
						flow.insert (0.5f, fadingIn);
					}
				}
				
				// The list is a field, so it is cleared once its objects are passed to Destroy.
				// onCompletion fires once after the loop, even when the list is empty.
				flow.setOnCompleteHandler (tweenRef => {
					foreach(GameObject symbolGameObject in replacingSymbolsToDestroy)
					{
						// Each overlay lingers 0.5 s after the flow ends before Unity removes it.
						Destroy(symbolGameObject, 0.5f);
					}
					replacingSymbolsToDestroy.Clear ();
					if(onCompletion != null) {
						onCompletion();
					}
				});
				
				flow.play ();
			}else if(swappingMethod.Equals(e_swappingMethod.SINGULAR)){
				// Each entry starts its own tween chain, and onCompletion is called once, 0.2 s
				// after the last chain's fade-in ends.
				int pendingChains = symbolsList.Count;
				foreach(SymbolSwappingSideExperienceSymbolData data in symbolsList){
					if(singularTransitionSound != null){
						SoundManager.sharedManager().playEffectAndBlockForInterval(singularTransitionSound, "singularTransition", 1.0f);
					}

					tk2dSprite symbolSprite = data.symbol.GetComponentInChildren<tk2dSprite>();
					// endSymbol is parsed as an OddsData.SYMBOLS name or number and cast through
					// int to look up that symbol's sprite names; only the first name is used.
					List<string> symbolSpriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)(int)(System.Enum.Parse (typeof(OddsData.SYMBOLS), data.endSymbol)));

					GoTweenChain tweenChain = new GoTweenChain();
					GoTween fadeOut = symbolSprite.Fade(0.75f, 0);
					GoTween fadeIn = symbolSprite.Fade(0.75f, 1f);

					// The sprite is changed while it is faded out, so the change is hidden between
					// the two fades.
					fadeOut.setOnCompleteHandler( tween => {
						symbolSprite.SetSprite(symbolSpriteNames[0]);
					});
					
					fadeIn.setOnCompleteHandler( tween => {
						pendingChains--;
						if(pendingChains == 0){
							StartCoroutine(delayGivingBackControlRoutine(onCompletion));
						}
					});

					// The fade-out runs before the fade-in, and the sprite change happens in
					// between.
					tweenChain.append(fadeOut).append(fadeIn);
					
					GameObject singularTransitionInstance = Instantiate(singularTransitionPrefab) as GameObject;
					// The effect is offset 4 on z from the symbol and is removed after 1.7 s,
					// independent of the tween chain.
					singularTransitionInstance.transform.position = data.symbol.transform.position + new Vector3(0, 0, 4);
					singularTransitionInstance.GetComponent<SymbolSwappingSingularAnimationScript>().startAnimation();
					Destroy(singularTransitionInstance, 1.7f);

					tweenChain.play();


				}
			}
		}

		/// <summary>
		/// onCompletion may be null, in which case the routine only waits.
		/// </summary>
		private IEnumerator delayGivingBackControlRoutine(System.Action onCompletion){
			yield return new WaitForSeconds(0.2f);

			if(onCompletion != null){
				onCompletion();
			}

		}

		/// <summary>
		/// Spawns one transition effect after 0.5 s at the given position, offset -4 on z, plays
		/// the sound from its prefab's SoundHolder and destroys it 0.8 s later. The prefab has to
		/// carry a SoundHolder, because that component is read directly.
		/// </summary>
		private IEnumerator runTransitionOnPosition(Vector3 position){
			
			yield return new WaitForSeconds(0.5f);
			
			GameObject transitionSymbol = null;
			
			transitionSymbol = Instantiate(transitionPrefab) as GameObject;

			AudioClip sound = transitionSymbol.GetComponent<SoundHolder>().sound;
			if(sound != null){
				SoundManager.sharedManager().playEffectAndBlockForInterval(sound, "transition", 1.0f);
			}

			transitionSymbol.transform.position = position + new Vector3(0, 0, -4);
			
			Destroy(transitionSymbol, 0.8f);
			
		}

	}
}
