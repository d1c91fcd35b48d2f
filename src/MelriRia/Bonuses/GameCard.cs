/*
 * Defines a base card class with empty virtual hooks, a read-only pair of win amount and card
 * type, and a concrete card that flips through an Animator. startFlip stores the result sprite,
 * data and callback, plays the flip sound and fires the start trigger. endFlip then swaps in the
 * stored sprite, and onFlipEnd plays the win effects, runs the stored callback and fires the end
 * trigger. playParticleEffect scales particle lifetime and size up by the win, and
 * resetParticleSizeAndEmition scales them back down at the next flip, so the two calls stay paired
 * around each win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia.Bonuses
{
	public class AbstractGameCard : MonoBehaviour
	{

		/// <summary>
		/// OnCardClick invokes this directly, so it must be assigned before the button is first
		/// clicked; the card is passed as the sender and the args are null.
		/// </summary>
		public EventHandler onCardTouch { get; set; }
		
		public List<Sprite> sprites { get; set; }

		/// <summary>
		/// Enable reads this to keep a revealed card's button off; Reset and displayReset set it
		/// back to false.
		/// </summary>
		public bool wasRevealed { get; set; }


		public virtual void OnCardClick() {

		}

		public virtual void displayReset (Action onAnimationEnd)
		{

		}

		public virtual void Display (CardData treasureData, UnityEngine.Sprite sprite, Action onAnimationEnd)
		{

		}

		public virtual void Disable ()
		{

		}

		public virtual void Enable ()
		{

		}

		public virtual void Reset ()
		{

		}
	
	}

	

	public class CardData
	{
        public CardData(int winAmount, CardType type){
			this.type = type;
			this.winAmount = winAmount;
		}
		public CardType type { get; private set; }
		public int winAmount { get; private set; }
		
	}

  	public class GameCard : AbstractGameCard
	{
		public tk2dUIItem cardButton;

		public SpriteRenderer spriteRenderer;

		public Sprite startSprite;

		private Sprite endSprite;

		/// <summary>
		/// Holds the data of the current or last flip. displayReset sets it to null, which skips
		/// both the win effects in onFlipEnd and the rescale at the next flip.
		/// </summary>
		public CardData endCardData;

		public Action OnAnimatedEnd;

		public Animator animator;

		public AudioClip flipSound;
		public AudioClip winSound;

		void Start()
		{	
	  		cardButton.OnClick += OnCardClick;
			
			// Every card starts showing the start sprite, unrevealed and clickable.
			Reset ();
		}

        public void startFlip(CardData data, Sprite resultImage, Action onAnimatedEnd)
		{
			// This must run before endCardData is replaced, because it divides by the previous
			// card's win to undo that card's scaling.
			resetParticleSizeAndEmition();
			endSprite = resultImage;
			endCardData = data;
			SoundManager.sharedManager().playEffect(flipSound);
			OnAnimatedEnd = onAnimatedEnd;
			animator.SetTrigger("startAnimation");
		}

        public void endFlip()
        {
            spriteRenderer.sprite = endSprite;
        }

		public void onFlipEnd()
		{
			// Only a positive win plays particles and the win sound.
			if (endCardData != null && endCardData.winAmount > 0){
				playParticleEffect();

				SoundManager.sharedManager().playEffect(winSound);
			}

			if (OnAnimatedEnd != null && OnAnimatedEnd != null) {
				// The callback runs before the end trigger is set.
				OnAnimatedEnd();
			}

			animator.SetTrigger("endAnimation");

		}
		
		public override void OnCardClick()
		{

            onCardTouch(this, null);
		}

		public override void Disable()
		{
			this.cardButton.enabled = false;
		}

		public override void Enable()
		{
			// A revealed card stays disabled until Reset clears wasRevealed.
			if (!wasRevealed){
				this.cardButton.enabled = true;
			}
		}

		public override void Reset()
		{
			spriteRenderer.sprite = startSprite;
			wasRevealed = false;
			cardButton.enabled = true;
		}

		public override void  displayReset(Action onAnimationEnd)
		{
			if (wasRevealed){
				// Flips back to the start sprite with null data, so this flip shows no win effect
				// and the next startFlip does no rescale.
				startFlip(null, startSprite, onAnimationEnd);
				wasRevealed = false;
			}
		}

		 
		private void resetParticleSizeAndEmition(){
			ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
			List<ParticleSystem> pList = new List<ParticleSystem>();
			pList.AddRange(particles);
            
			// Divides by the win over 25. This undoes the
			// scaling from the previous win's playParticleEffect before the new data is set.
			if (endCardData != null && endCardData.winAmount > 0){
				
				foreach (ParticleSystem p in pList){
						p.startLifetime = p.startLifetime / (endCardData.winAmount /25f);
						p.startSize = p.startSize / (endCardData.winAmount /25f);
				}
			}
		} 

		 public void playParticleEffect(){
			ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
			List<ParticleSystem> pList = new List<ParticleSystem>();
			pList.AddRange(particles);
			
			if (endCardData != null && endCardData.winAmount > 0){
				foreach (ParticleSystem p in pList){
					// Scales by the win over 25: a win of 75 makes particles three times as
					// long-lived and large.
					p.startLifetime = p.startLifetime * (endCardData.winAmount /25f);
					p.startSize = p.startSize * (endCardData.winAmount /25f);
					p.Play();
				}
			}
		} 

	}

}
