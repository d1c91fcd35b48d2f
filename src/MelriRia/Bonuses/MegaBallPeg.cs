/*
 * A peg tells the bonus it was hit when the ball's collision with it ends, through the m_Bonus
 * reference that buildPegs assigns.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
//***************************************
//	MegaBallPeg
//***************************************
	public class MegaBallPeg : MonoBehaviour
	{
	//***** CODE FIELDS *****//
		public MegaBallBonus m_Bonus;

	//***************************************
	//	OnCollisionExit2D
	//***************************************
		void OnCollisionExit2D(Collision2D other)
		{
			m_Bonus.onPegCollosion(this);
		}
	};/* CLASS MegaBallPeg */
};/* NAMESPACE MelriRia.Bonuses */
