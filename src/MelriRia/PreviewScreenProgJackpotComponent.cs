/*
 * Holds three strings set in the inspector, one per button, and returns each through its own
 * getter.
 */
using UnityEngine;

namespace MelriRia
{
	public class PreviewScreenProgJackpotComponent : MonoBehaviour {
		[SerializeField]
		string firstButtonOff;
		[SerializeField]
		string secondButtonOff;
		[SerializeField]
		string thirdButtonOff;

		public string getButtonGraphicsForFirstButton(){
			return firstButtonOff;
		}

		public string getButtonGraphicsForSecondButton(){
			return secondButtonOff;
		}

		public string getButtonGraphicsForThirdButton(){
			return thirdButtonOff;
		}
	}
}
