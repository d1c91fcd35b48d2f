/*
 * Reports a click on this hole by passing its GameObject to clicked; holeIndex identifies which
 * hole.
 */
using UnityEngine;
using System;

namespace MelriRia.Bonuses
{
	public class HoleController : MonoBehaviour, IClickableButton
	{
        public int holeIndex = 0;
		public Action<GameObject> clicked;
		
		public void Clicked()
		{
            if (clicked != null)
            {
				clicked(this.gameObject);
			}
		}
	}
}
