/*
 * Defines switching a label between a disabled-bet color and its enabled-bet color.
 */
namespace MelriRia
{
	public interface ILabelFontChanger
	{
		void ChangeColorToDisabledBet();
		void RevertColorToEnabledBet();
	}
}
