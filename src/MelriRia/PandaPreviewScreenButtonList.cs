/*
 * Holds the bet buttons and last-bet button that the preview screen reparents and fills.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaPreviewScreenButtonList : MonoBehaviour
	{
		public PandaPreviewScreenButton[] buttonList;
		public PandaPreviewScreenButton lastBetButton;
	}
}
