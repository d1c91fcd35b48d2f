/*
 * Drives a lobby collect button. A press forwards to the OnCollectPress callback, Display switches
 * the label between empty and a time string, and setEnabled flips the enabled and disabled visuals
 * together with the button's input, while the collect sprite pulses from Start on.
 */
using UnityEngine;
using System;

public class SlotBonanzaLobbyCollectButton:MonoBehaviour {
	public tk2dUIItem button;
	public GameObject textMeshGameObject;
	public System.Action OnCollectPress;
	ITextComponent textMesh;

	public GameObject collectSprite;
	public GameObject collectEnabled;
	public GameObject collectDisabled;
		
	void Awake() {
		// Fetched in Awake, which runs before Start, so Display can be called early;
		// textMeshGameObject must carry an ITextComponent.
		textMesh = (ITextComponent)textMeshGameObject.GetComponent(typeof(ITextComponent));
	}

	void Start() {
		button.OnDown += onCollect;
		TweenCollectSprite();
	}

	void TweenCollectSprite()
	{
		var tweensChain = new GoTweenChain();

		var scaleConfigOne = new GoTweenConfig();

		var scalePropertyOne = new ScaleTweenProperty(0.9f*Vector2.one,false);
		
		scaleConfigOne.addTweenProperty(scalePropertyOne);
		var tweenOne = new GoTween(collectSprite.transform,0.7f,scaleConfigOne,(t) => {
				
		});
		
		tweensChain.append(tweenOne);
		
		var scaleConfigTwo = new GoTweenConfig();
		
		var scalePropertyTwo = new ScaleTweenProperty(Vector2.one,false);
		
		scaleConfigTwo.addTweenProperty(scalePropertyTwo);
		// Finishing the grow-back rebuilds and replays the whole chain, giving an endless 1.4
		// second cycle of shrinking to 0.9 scale and back.
		var tweenTwo = new GoTween(collectSprite.transform,0.7f,scaleConfigTwo,(t) => {
			TweenCollectSprite();
		});
		

		tweensChain.append(tweenTwo);

		tweensChain.play();
	}

	void onCollect() {
		// OnCollectPress must be assigned before the first press, since it is invoked without a
		// check.
		OnCollectPress();
	}

	public void Display(bool canCollect,string newTimeString){
		if (canCollect) {
			textMesh.text = string.Empty;	
		} else {
			textMesh.text = newTimeString;
		}
	}

	public void setEnabled(bool isEnabled){
		collectEnabled.SetActive(isEnabled);
		collectDisabled.SetActive(!isEnabled);
		button.enabled = isEnabled;
	}

	// Update is called once per frame
	void Update () {
	
	}
	
}
