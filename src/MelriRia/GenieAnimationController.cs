/*
 * Plays the genie sequence that turns chosen reel symbols into wilds on screen. RunGenieAnimation
 * chains four coroutines through completion callbacks. First the screen darkens and the lamp and
 * blue smoke appear, then the genie grows out of the lamp. Next the genie flies to each chosen
 * symbol in random order and swaps it for the wild sprite, and a final pause follows before the
 * caller's callback runs. During the sequence every symbol is moved to a depth just below this
 * object's z and restored afterwards. SetupGenie must be called before the first run, because the
 * symbol swap reads the machine settings it stores.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using SeventyOneSquared;
namespace MelriRia
{
	public class GenieAnimationController : MonoBehaviour, IGenieAnimationController
	{
		private MachineSettings m_machineSettings;

		public GameObject m_lamp;
		public GameObject m_GenieGameObject;
		public GameObject[] m_fireWallsArray;
		public GameObject m_fireWalls;
		public GameObject m_blueSmokeParticle;
		public GameObject m_fireParticle;
		public SpriteRenderer m_darkenLayer;
		public SpriteRenderer m_lampSpriteRenderer;
		public AudioClip m_genieBackgroundSound,m_genieTurnIntoWildSound,m_symbolOnFireSound;
		
		private SpriteRenderer m_genieSpriteRendrer;
		private List<Symbol> m_allSymbolsList;
		private Vector3 m_symbolCollectionOriginPosition;
		private float m_OriginalSymbolZorder;
		/// <summary>
		/// Rest position of the genie in local space; it tweens here after emerging and returns
		/// here after the last symbol.
		/// </summary>
		private Vector3 m_GenieTweenPosition = new Vector3(0, 0, -1f);
		private PDUnity m_fireParticleEffect;
		
		public GenieAnimationController(){}

		/// <summary>
		/// symbolsList is emptied while the sequence runs, since each converted symbol is removed
		/// from it. allSymbolsList must be non-empty: its first symbol's z is saved as the depth
		/// restored at the end.
		/// </summary>
		public void RunGenieAnimation(List<Symbol> symbolsList, List<Symbol> allSymbolsList, Action onCompletion)
		{
			m_allSymbolsList = allSymbolsList;
			m_OriginalSymbolZorder = m_allSymbolsList[0].sprite.transform.position.z;

			StartCoroutine(FadeInScreenAnimationCoroutine (() => 
			{
				StartCoroutine(GenieAnimationCoroutine (() => 
				{
					StartCoroutine(ChangeSymbolsAnimationCoroutine(symbolsList, () => 
					{	
						StartCoroutine(GenieFadeOutAnimationCoroutine(onCompletion));
					}));
				}));
			}));
		}
		
		private IEnumerator FadeInScreenAnimationCoroutine(Action onCompletion)
		{
			// Moves every symbol to a z 0.001 below this object's; the value saved in
			// RunGenieAnimation puts them back at the end of ChangeSymbolsAnimationCoroutine.
			positionAllSymbolsInZOrder(transform.position.z - 0.001f);
			
			m_darkenLayer.gameObject.SetActive(true);
			// Alpha is zeroed before the fade tween so the layer starts fully transparent; the
			// lamp and genie use the same step.
			m_darkenLayer.color = new Color(m_darkenLayer.color.r, m_darkenLayer.color.g, m_darkenLayer.color.b, 0f);
			Go.addTween(m_darkenLayer.Fade(1f, 0.5f));
			SoundManager.sharedManager().crossInBackgroundMusic(m_genieBackgroundSound);

			// The waits in this coroutine add up to 3.5 s before the genie stage begins.
			yield return new WaitForSeconds(1f);

			m_lamp.gameObject.SetActive(true);
			m_lampSpriteRenderer.color = new Color(m_lampSpriteRenderer.color.r, m_lampSpriteRenderer.color.g, m_lampSpriteRenderer.color.b, 0f);
			Go.addTween(m_lampSpriteRenderer.Fade(1f, 1f));

			yield return new WaitForSeconds(1.5f);

			m_blueSmokeParticle.transform.localScale = Vector3.zero;
			m_blueSmokeParticle.transform.scaleTo (time: 0.3f, newScale: Vector3.one);
			m_blueSmokeParticle.SetActive(true);

			yield return new WaitForSeconds(1f);

			onCompletion ();
		}
		
		private IEnumerator GenieAnimationCoroutine(Action onCompletion)
		{
			m_GenieGameObject.SetActive(true);
			m_GenieGameObject.transform.position = m_lampSpriteRenderer.gameObject.transform.position;

			m_fireWalls.SetActive(true);
			// Fire walls shrink to half scale over 1.5 s while the genie grows from zero scale and
			// moves to its rest position over 3 s; the 3 s wait below matches that tween.
			m_fireWalls.transform.scaleTo(time: 1.5f, newScale: (Vector3.one / 2f));

			m_GenieGameObject.transform.localScale = Vector3.zero;

			m_GenieGameObject.transform.scaleTo (time: 3f, newScale: Vector3.one);
			m_GenieGameObject.transform.localPositionTo(time: 3f, newLocalPosition: m_GenieTweenPosition);
			
			m_genieSpriteRendrer.color = new Color(m_genieSpriteRendrer.color.r, m_genieSpriteRendrer.color.g, m_genieSpriteRendrer.color.b, 0f);
			Go.addTween(m_genieSpriteRendrer.Fade(1f, 1f));
			yield return new WaitForSeconds(3f);

			m_blueSmokeParticle.SetActive(false);

			yield return new WaitForSeconds(1f);

			onCompletion ();
		}

		private IEnumerator ChangeSymbolsAnimationCoroutine(List<Symbol> symbolsList, Action onCompletion)
		{
			Go.addTween(m_lampSpriteRenderer.Fade(2f, 0f));

			List<string> wildSymbolSpriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);           
			// Symbols are picked in random order. Each 4.5 s wait is longer than the 3.6 s tween
			// chain (1.8 + 0.8 + 0.5 + 0.5), so the genie finishes one symbol before heading for
			// the next.
			while(symbolsList.Count > 0)
			{
				Symbol symbol = symbolsList[UnityEngine.Random.Range(0 , symbolsList.Count)];
				symbolsList.Remove(symbol);
				
				GenieTweenChainToSymbol(symbol , wildSymbolSpriteNames).play();
				yield return new WaitForSeconds(4.5f);
			}

			m_lamp.SetActive(false);

			// After the last symbol the genie returns to rest, the fire walls grow back to full
			// scale and the darken layer is tweened before the genie is hidden and the symbol
			// depths restored.
			m_GenieGameObject.transform.localPositionTo(time: 2f, newLocalPosition: m_GenieTweenPosition);
			yield return new WaitForSeconds(2.5f);

			m_fireWalls.transform.scaleTo(time: 1.5f, newScale: Vector3.one);

			Go.addTween(m_genieSpriteRendrer.Fade(2f, 0f));
			yield return new WaitForSeconds(2f);
			
			m_fireWalls.SetActive(false);

			Go.addTween(m_darkenLayer.Fade(0.5f, 0f));

			yield return new WaitForSeconds(0.5f);

			m_GenieGameObject.SetActive(false);
			positionAllSymbolsInZOrder(m_OriginalSymbolZorder);
			// Swaps the genie music started in FadeInScreenAnimationCoroutine back to the spin
			// sound.
			SoundManager.sharedManager().crossInSpinSound();

			onCompletion ();
			yield return null;
		}
		
		/// <summary>
		/// Only adds a 2 s pause between the end of the symbol stage and the caller's callback.
		/// </summary>
		private IEnumerator GenieFadeOutAnimationCoroutine(Action onCompletion)
		{
			yield return new WaitForSeconds(2f);

			onCompletion ();
		}

		/// <summary>
		/// Hides the genie and lamp at load and caches the renderer and particle component used by
		/// the fade and fire steps.
		/// </summary>
		private void Awake()
		{
			m_GenieGameObject.SetActive(false);
			m_lamp.SetActive(false);
			m_genieSpriteRendrer = m_GenieGameObject.GetComponent<SpriteRenderer>();
			m_fireParticleEffect = m_fireParticle.GetComponent<PDUnity>();
		}

		public void SetupGenie(MachineSettings machineSettings)
		{ 
			m_machineSettings = machineSettings;
			m_darkenLayer.gameObject.SetActive(false);
			foreach(GameObject fireWall in m_fireWallsArray)
			{
				// Anchors every fire wall, and the lamp below, to the tk2d screen camera.
				fireWall.GetComponent<tk2dCameraAnchor>().AnchorCamera = tk2dCamera.Instance.ScreenCamera;
			}

			m_lamp.GetComponent<tk2dCameraAnchor>().AnchorCamera = tk2dCamera.Instance.ScreenCamera;
			m_fireWalls.SetActive(false);
			m_blueSmokeParticle.SetActive(false);
			m_fireParticle.SetActive(false);
		}

		/// <summary>
		/// Builds, but does not play, a chain for one symbol: fly to the symbol in 1.8 s keeping
		/// the genie's own z, pause 0.8 s, move 30 units left of it in 0.5 s, then 30 units right
		/// of it in 0.5 s.
		/// </summary>
		private GoTweenChain GenieTweenChainToSymbol(Symbol symbol, List<string> wildSymbolSpriteNames)
		{
			GoTweenChain genieTween = new GoTweenChain();
			Vector3 symbolTweenPosition = new Vector3 (symbol.sprite.gameObject.transform.position.x, symbol.sprite.gameObject.transform.position.y, m_GenieGameObject.transform.position.z);

			GoTween genieTweenToSymbol = m_GenieGameObject.transform.positionTo(time:1.8f,newPosition: symbolTweenPosition);			
			genieTween.append(genieTweenToSymbol);

			genieTween.appendDelay(0.8f);

			GoTween genieMoveToSymbolStepTwo = m_GenieGameObject.transform.positionTo(time: 0.5f, newPosition: symbolTweenPosition-new Vector3(30,0, 0));	
			// The swap happens when the leftward move ends. The fire particle restarts at the
			// symbol, offset down by half its half-height (a quarter of its height) and 0.0001
			// higher in z. Both sounds play and the symbol is set to the wild sprite.
			genieMoveToSymbolStepTwo.setOnCompleteHandler(tag =>
			{
				m_fireParticle.SetActive (true);
				m_fireParticleEffect.reset();
				m_fireParticle.transform.position = symbolTweenPosition - new Vector3(0, symbol.sprite.GetBounds().extents.y / 2, -0.0001f);

				SoundManager.sharedManager().playEffect(m_genieTurnIntoWildSound);
				SoundManager.sharedManager().playEffect(m_symbolOnFireSound);
				symbol.setSymbol((int)OddsData.SYMBOLS.WILD, wildSymbolSpriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
			});
			genieTween.append(genieMoveToSymbolStepTwo);

			GoTween genieMoveToSymbolStepThree = m_GenieGameObject.transform.positionTo(time: 0.5f,newPosition: symbolTweenPosition+new Vector3(30,0, 0));	
			genieTween.append(genieMoveToSymbolStepThree);
			
			return genieTween;
		}

		private void positionAllSymbolsInZOrder(float zPosition)
		{
			foreach(Symbol symbol in m_allSymbolsList)
			{
				symbol.sprite.gameObject.transform.position = new Vector3 (symbol.sprite.gameObject.transform.position.x, symbol.sprite.gameObject.transform.position.y, zPosition);
			}
		}
	}
}
