/*
 * Tween-based download failure popup. Show chains a 0.5 s pop-in, a 3 s hold and a 0.5 s shrink,
 * then destroys the popup and calls the close callback. Awake caches both text components and sets
 * the graphics scale to zero, so the popup starts invisible until Show runs.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class TweenDownloadFailedPopup : MonoBehaviour, IDownloadFailedPopup
	{
		public GameObject titleTextObject;
		private ITextComponent _titleTextMesh;

		public GameObject descriptionTexObject;
		private ITextComponent _descriptionTextMesh;

		public GameObject popupGraphics;

		void Awake() {
			// Cache references
			_descriptionTextMesh = (ITextComponent)descriptionTexObject.GetComponent(typeof(ITextComponent));
			_titleTextMesh = (ITextComponent)titleTextObject.GetComponent(typeof(ITextComponent));

			// Prepare popup
			popupGraphics.transform.localScale = Vector3.zero;
		}

		void Start () {
		
		}

		public void Show(Action onPopupClose)
		{
			GoTweenChain popupChain = new GoTweenChain();

			// Pop in popup
			GoTween appearTween = popupGraphics.transform.scaleTo(0.5f, Vector3.one);
			appearTween.easeType = GoEaseType.BackOut;
			popupChain.append(appearTween);

			// Wait
			popupChain.appendDelay(3.0f);

			// Disappear
			GoTween disappearTween = popupGraphics.transform.scaleTo(0.5f, Vector3.zero);
			disappearTween.easeType = GoEaseType.BackIn;
			popupChain.append(disappearTween);

			popupChain.setOnCompleteHandler((AbstractGoTween tween) =>
			                                {
												// Unity's equality makes a destroyed component
												// compare equal to null. If the popup was destroyed
												// mid-chain, neither the destroy nor the callback
												// runs.
												if (this != null)
												{
												    Destroy(gameObject);
													// Destroy is deferred to the end of the frame, so
													// the callback still runs on a live object.
													onPopupClose();
												}
											});

			// Start
			popupChain.play();
		}

		public void SetText(string titleText, string descriptionText)
		{
			_titleTextMesh.text = titleText;
			_descriptionTextMesh.text = descriptionText;
		}
	}
}
