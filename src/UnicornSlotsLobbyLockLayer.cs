/*
 * Shows a locked tile's caption and required level in two text objects. Each setter does nothing
 * if its object or text component is missing. Show runs a coroutine that waits one frame and ends.
 */
using UnityEngine;
using System.Collections;

public class UnicornSlotsLobbyLockLayer : MonoBehaviour {

	public GameObject _text;
	public GameObject _levelNum;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Show() {
		StartCoroutine(ShowPopupCoroutine());
	}

	private IEnumerator ShowPopupCoroutine() {

		yield return null;
		
	}

	public void SetText(string text) {
		if(_text != null) {
			ITextComponent textComponet = _text.GetComponent(typeof(ITextComponent)) as ITextComponent;
			if(textComponet != null) {
				textComponet.text = text;
			}
		}
	}

	public void SetLevel(int level) {
		if(_levelNum != null) {
			ITextComponent textLabel = _levelNum.GetComponent(typeof(ITextComponent)) as ITextComponent;
			if(textLabel != null) {
				textLabel.text = level.ToString();
			}
		}
		
	}
}
