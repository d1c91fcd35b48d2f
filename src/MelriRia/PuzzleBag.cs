using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The bag beside the reels that holds the puzzle frame. It opens to take a piece and closes
	/// again, counts the pieces shown since the last reset, and hands the completion to the frame.
	/// </summary>
	public class PuzzleBag : MonoBehaviour
	{
		public const string PUZZLE_BAG_RESOURCE_REQUEST_TAG = "PuzzleBag";

		public PuzzleFrame puzzleFrame;
		public float openCloseDuration = 0.5f;

		public int currentPieces { get; private set; }
		public bool isOpen { get; private set; }
		public bool isEnabled { get; private set; }

		/// <summary>
		/// onOpened may be null.
		/// </summary>
		public void Open(Action onOpened)
		{
			isOpen = true;
			StartCoroutine(callAfterMove(onOpened));
		}

		public void Close(Action onClosed)
		{
			isOpen = false;
			StartCoroutine(callAfterMove(onClosed));
		}

		public void Reset()
		{
			currentPieces = 0;
			puzzleFrame.Reset();
		}

		public Vector3 getPuzzleItemPosition(string itemID)
		{
			return puzzleFrame.getPuzzleItemPositon(itemID);
		}

		public GameObject AddItem(string itemID)
		{
			currentPieces++;
			return puzzleFrame.ShowItem(itemID);
		}

		/// <summary>
		/// onEnd runs when the player collects.
		/// </summary>
		public void ShowCompleteExperience(long winAmount, Action onEnd)
		{
			puzzleFrame.showCompleteExperience(onEnd, winAmount);
		}

		public void setIsEnabled(bool isEnabled)
		{
			this.isEnabled = isEnabled;
		}

		private IEnumerator callAfterMove(Action onDone)
		{
			yield return new WaitForSeconds(openCloseDuration);
			if (onDone != null)
			{
				onDone();
			}
		}
	}
}
