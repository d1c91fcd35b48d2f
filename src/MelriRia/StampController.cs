/*
 * Plays the StampStickClip state on the attached Animator and, when onFinishAnimation is called,
 * invokes whatever callback was set through onComplete.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class StampController : MonoBehaviour, ISymbolAnimantionController
	{
		private System.Action _onComplete;

		public void PlayAnimation ()
		{
			GetComponent<Animator> ().Play ("StampStickClip");
		}

		public void onFinishAnimation ()
		{
			if (_onComplete != null)
				_onComplete ();
		}

		#region ISymbolAnimantionController implementation
		public Action onComplete {
			get {
				return this._onComplete;
			}
			set {
				_onComplete = value;
			}
		}
		#endregion
	}
}
