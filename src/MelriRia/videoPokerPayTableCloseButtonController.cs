/*
 * Destroys the assigned pay table object when this object's tk2d button is clicked.
 */
using UnityEngine;

namespace MelriRia
{
	public class videoPokerPayTableCloseButtonController : MonoBehaviour {
		
		public GameObject m_payTable;
		
		private void Awake()
		{
			gameObject.GetComponent<tk2dUIItem>().OnClick += () => { Destroy(m_payTable); };
		}
	}
}
