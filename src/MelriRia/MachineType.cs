namespace MelriRia
{
	public enum MachineType
	{
		/// <summary>
		/// The game style, separate from CascadeType in the settings.
		/// </summary>
		SPIN,
		CASCADE,
		CLASSIC
	}
}
