using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
	/// <summary>
	/// The roulette bonus ball: its body is pushed to start the spin, its centre of gravity is
	/// followed by the wheel, and it reports entering a spike through OnEnterSpike.
	/// </summary>
	public class RoulletteBall : MonoBehaviour
	{
		public Rigidbody2D ObjectBody;
		public GameObject ObjectCenterOfGravity;

		public event Action OnEnterSpike;

		void OnTriggerEnter2D(Collider2D other)
		{
			if (OnEnterSpike != null)
			{
				OnEnterSpike();
			}
		}
	}
}
