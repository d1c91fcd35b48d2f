/*
 * Acts as the IAnimatedSymbol for a sticky dragon. Only the reel-indexed getAnimationForEvent does
 * anything: it starts the sprite animation on this object's own coroutine and returns at once, so
 * a caller that yields on it does not wait. Every other member returns null or does nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{

[RequireComponent(typeof(tk2dSpriteAnimator))]
public class DoubleDragonStickyAnimatedSymbol : MonoBehaviour, IAnimatedSymbol {
	[SerializeField] tk2dSpriteAnimator m_SymbolAnimator;
	[SerializeField] tk2dSprite m_Frame;

	bool m_IsAnimatiing;

	public void addUnderlyingSymbol(Symbol symbol){
	}
	
	public void setResourceRequestString(string resourceString){
	}

	public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true){
		yield break;		
	}
	
	public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex, bool soundShouldPlay = true){
		StartCoroutine( animation() );
		yield break;
	}
	
	public List<Symbol> underlyingSymbols {
		get {
			return null;
		}
	}
	
	public GameObject AnimationGameObject {
		get {
			return null;
		}
		
		set {
		}
	}
	
	public Action<IAnimatedSymbol> onAnimatedSymbolSplit {
		get {
			return null;
		}
		set {
		}
	}


	/// <summary>
	/// Plays the animator and, when a frame is set, moves the frame 0.2 along z for one second,
	/// then moves it back.
	/// </summary>
	IEnumerator animation(){
		
		m_SymbolAnimator.Play();

		if( m_Frame != null ){
			m_Frame.transform.Translate( new Vector3(0f, 0f, 0.2f) );

			yield return new WaitForSeconds(1f);

			m_Frame.transform.Translate( new Vector3(0f, 0f, -0.2f) );
		}

	}

}
}
