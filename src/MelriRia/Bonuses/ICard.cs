using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	/// <summary>
	/// Interface for bonus cards.
	/// </summary>
	public interface ICard
	{
		/// <summary>
		/// Delegate for calling method via tk2dUIItem.
		/// </summary>
		EventHandler onCardTouch { get; set; }

		/// <summary>
		/// This property sets the sprites which will be shown based on the win type
		/// </summary>
		List<Sprite> sprites { set; }

		/// <summary>
		/// Tells whether card was revealed already.
		/// </summary>
		bool wasRevealed { get; }

		/// <summary>
		/// Method which response to pointer click over tk2dUIItem.
		/// </summary>
		void OnCardClick();

		/// <summary>
		/// Method which reset object before displaying.
		/// </summary>
		/// <param name="onAnimationEnd">On animation end.</param>
		void displayReset(Action onAnimationEnd);

		/// <summary>
		/// Display the specified data, sprite and onAnimationEnd.
		/// </summary>
		/// <param name="treasureData">Data.</param>
		/// <param name="sprite">Sprite.</param>
		/// <param name="onAnimationEnd">On animation end.</param>
		void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd);

		/// <summary>
		/// Disables the card which was revealed.
		/// </summary>
		void Disable();

		/// <summary>
		/// Enables the card.
		/// </summary>
		void Enable();

		/// <summary>
		/// Method which revert card to it's initial state.
		/// </summary>
		void Reset();
	}
}
