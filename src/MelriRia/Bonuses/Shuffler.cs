/*
 * Collects the AbstractGameCard components under this object at Start. When onSuffleEnd is called,
 * it fires the end-shuffle trigger and enables every card; revealed GameCards stay disabled. The
 * sound methods only play their clips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class Shuffler : MonoBehaviour
	{

		private List<AbstractGameCard> cardsList;

		public Animator animator;
		public AudioClip dealCard;
		public AudioClip shuffleCards;

		void Start ()
		{
			cardsList = new List<AbstractGameCard>();

			AbstractGameCard[] cards = gameObject.GetComponentsInChildren<AbstractGameCard>();
			
			cardsList.AddRange(cards);

		}

		private void Enable()
		{
			foreach (AbstractGameCard card in cardsList)
			{
				card.Enable();
			}
		}
	
		public void onSuffleEnd()
		{
			animator.SetTrigger("endShuffleAnimation");
			Enable();
		}

		public void playDealingSound()
		{
			SoundManager.sharedManager().playEffect(dealCard);
		}

		public void playShuffleSound()
		{
			SoundManager.sharedManager().playEffect(shuffleCards);
		}
	}
}
