using System;

namespace MelriRia.Bonuses
{
	/// <description>
	/// This interface presents bonus, which is basically has two button and some logics connected to them.
	/// </description>
	public interface ITwoButtonsBonusLogics
	{
		/// <summary>
		/// Prepares bonus and puts it in right place above bonus background.
		/// </summary>
		/// <param name="score">Score.</param>
		/// <param name="leftButton">Left button.</param>
		/// <param name="rightButton">Right button.</param>
		/// <param name="onClose">On close.</param>
		void setup(int score, tk2dUIItem leftButton, tk2dUIItem rightButton, Action onClose);

		/// <summary>
		/// Starts the bonus. Should be called after "setup" method.
		/// </summary>
		void startBonus();
	}
}
