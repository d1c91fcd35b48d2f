/*
 * Animator-driven popup that shows a download failure with a title and a description. Show runs a
 * coroutine that fires the pop-out trigger, waits three seconds, and fires the pop-in trigger. It
 * then waits for the animation event that calls PopInAnimationCompletedEvent, and finally destroys
 * the popup and invokes the close callback.
 */
using UnityEngine;
using System.Collections;

public class LobbyDownloadFailedPopup : MonoBehaviour, MelriRia.IDownloadFailedPopup
{
	public GameObject titleTextObject;
	private ITextComponent _titleTextMesh;

	public GameObject descriptionTexObject;
	private ITextComponent _descriptionTextMesh;

	private Animator _animator;

	private bool _popInAnimationCompleted = false;
	private bool _popOutAnimationCompleted = false;

	/// <summary>
	/// SetText uses these cached components, so it must run after Awake.
	/// </summary>
	void Awake() {
		// Cache references
		_descriptionTextMesh = (ITextComponent)descriptionTexObject.GetComponent(typeof(ITextComponent));
		_titleTextMesh = (ITextComponent)titleTextObject.GetComponent(typeof(ITextComponent));
		_animator = GetComponent<Animator>();
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show(System.Action onPopupClose)
	{
		StartCoroutine(ShowPopupCoroutine(onPopupClose));
	}

	private IEnumerator ShowPopupCoroutine(System.Action onPopupClose)
	{
		PopOut();
		yield return new WaitForSeconds(3.0f);
		PopIn();
		// Polls once per frame. If the animation never raises the completion event, the coroutine
		// never ends.
		while (!_popInAnimationCompleted) { yield return null; }
		// The popup is destroyed only when a callback is supplied.
		if (onPopupClose != null) {
			Object.Destroy(gameObject);
			onPopupClose();
		}
	}

	private void PopIn()
	{
		_animator.SetTrigger("PopInTrigger");
	}

	private void PopOut()
	{
		_animator.SetTrigger("PopOutTrigger");
	}
	
	public void SetText(string titleText, string descriptionText) {
		_titleTextMesh.text = titleText;
		_descriptionTextMesh.text = descriptionText;
	}

	public void PopInAnimationCompletedEvent()
	{
		_popInAnimationCompleted = true;
	}
	
	public void PopOutAnimationCompletedEvent()
	{
		_popOutAnimationCompleted = true;
	}
}
