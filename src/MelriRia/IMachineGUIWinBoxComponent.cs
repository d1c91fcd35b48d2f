/*
 * Manages the machine win box: it is initialized from settings, given a text component, and then
 * set, reset or notified at spin start. Setting the win amount also passes the total bet.
 */
namespace MelriRia
{
	public interface IMachineGUIWinBoxComponent
	{
		void initializeWinBoxComponent(MachineSettings machineSettings);
		void setWinTextComponent(ITextComponent winText);
		void setInitialWinLabelText();
		void setWinAmount(long winAmount, long totalBet);
		void onSpinStart();
		void resetWinAmount(long currentWinAmount);
	}
}
