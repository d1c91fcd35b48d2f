/*
 * Adds a second close button to the rate prompt that records the same decline choice.
 */
using UnityEngine;

namespace MelriRia
{
	public class RateWindowWithTwoCloseButtons : RateWindow
	{

		public tk2dUIItem secondCloseBtn;

		// Use this for initialization
		void Start()
		{
			base.Start();

			secondCloseBtn.OnClick += onClose;
		}
	}
}
