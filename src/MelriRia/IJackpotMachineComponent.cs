using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Abstraction for handling Jackpot display for GUI
	/// </summary>
	public interface IJackpotMachineComponent
	{
		GameObject jackpotMachineGUIObjet { get; set; }
		/// <summary>
		/// Jackpot values on display depend on the current bet, so every refresh passes the bet in.
		/// </summary>
		void setJackpots(long bet);
		void setJackpotsOnJackpotWin(JackpotWin jackpotWin, long bet);
		void refreshJackpots(long bet);
		/// <summary>
		/// Called with an accumulated tick counter; the bool result reports whether the display
		/// changed on this tick.
		/// </summary>
		bool updateOnTick(float jackpotTickCounter);
		void setJackpotGUI();
		void updateOnSpin(long bet);
	}
}
