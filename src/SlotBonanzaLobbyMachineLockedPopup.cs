/*
 * Shows a timed popup through an Animator. Show starts a coroutine that fires the pop-out trigger,
 * waits 1.5 s, then fires the pop-in trigger and checks every frame until the animation event
 * PopInAnimationCompletedEvent sets its flag. The coroutine then invokes OnPopupClosed and
 * destroys the popup object.
 */
using System;
using UnityEngine;
using System.Collections;
using MelriRia;


public class SlotBonanzaLobbyMachineLockedPopup : MonoBehaviour {

	public tk2dTextMesh _textMesh;
	
	private Animator _animator;

	private bool _popInAnimationCompleted;
	private bool _popOutAnimationCompleted;

	public Action OnPopupClosed;

	// Use this for initialization
	void Awake () {
		this._animator = this.GetComponent<Animator>();
	}
	
	void Start () {
		
	}

	void Update()
	{

	}

	public void Show()
	{
		this.StartCoroutine(this.ShowPopupCoroutine());
	}
	
	IEnumerator ShowPopupCoroutine()
	{
		this._popInAnimationCompleted = false;
		this._popOutAnimationCompleted = false;
		
		this.PopOut();
		yield return new WaitForSeconds(1.5f);
		this.PopIn();
		
		while(!this._popInAnimationCompleted)
		{
			yield return null;
		}
		
		if(this.OnPopupClosed != null)
		{
			this.OnPopupClosed();
			Destroy(this.gameObject);
		}
	}

	void PopIn()
	{
		this._animator.SetTrigger("PopInTrigger");
	}

	void PopOut()
	{
		this._animator.SetTrigger("PopOutTrigger");
	}
	
	public void SetText(String text)
	{
		this._textMesh.text = text;
	}
	
	/// <summary>
	/// Called as an animation event. The coroutine waits on this flag.
	/// </summary>
	public void PopInAnimationCompletedEvent()
	{
		this._popInAnimationCompleted = true;
	}
	
	public void PopOutAnimationCompletedEvent()
	{
		this._popOutAnimationCompleted = true;
	}
}
