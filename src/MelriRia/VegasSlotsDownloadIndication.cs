/*
 * Fades the indicator sprite fully in (Show) or out (Hide) over 0.1 s.
 */
using UnityEngine;

namespace MelriRia
{
	public class VegasSlotsDownloadIndication : MonoBehaviour
	{
		public SpriteRenderer spriteRenderer;

		public void Show()
		{
            Go.addTween(spriteRenderer.Fade( 0.1f , 1));
		}
		
		public void Hide()
		{
            Go.addTween(spriteRenderer.Fade(0.1f , 0));
		}
	}
}
