/*
 * A chest reports every 2D trigger entry to its MegaBallBonus, which adds m_ScoreValue and
 * m_RoundsValue, and plays a particle burst when told it won.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
//***************************************
//	MegaBallChest
//***************************************
	public class MegaBallChest : MonoBehaviour
	{
	//***** CODE FIELDS *****//
		public MegaBallBonus m_Bonus;
		public int m_ScoreValue;
		public int m_RoundsValue;

	//***** IN-GAME INSTANCES *****//
		private ParticleSystem m_Particles;

	//***************************************
	//	awake
	//***************************************
		void Awake()
		{
			m_Particles = GetComponentInChildren<ParticleSystem>();
		}

	//***************************************
	//	start
	//***************************************
		void Start()
		{
			// Stopped and cleared at start so no particles show before the first win.
			m_Particles.Stop();
			m_Particles.Clear();
			m_Particles.time = 0;
		}

	//***************************************
	//	update
	//***************************************
		void Update()
		{}

	//***************************************
	//	OnTriggerEnter2D
	//***************************************
		void OnTriggerEnter2D(Collider2D other)
		{
			// m_Bonus must already be assigned; entry of any 2D collider counts as a chest hit.
			m_Bonus.onChestEnter(this);
		}

	//***************************************
	//	playWin
	//***************************************
		public void playWin()
		{
			// Stop, Clear and time 0 restart the effect from the beginning even if an earlier
			// burst is still playing.
			m_Particles.Stop();
			m_Particles.Clear();
			m_Particles.time = 0;
			m_Particles.Play();
		}
	};/* CLASS MegaBallChest  */
};/* NAMESPACE MelriRia.Bonuses */
