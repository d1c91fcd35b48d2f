namespace MelriRia
{
	public enum MachineType
	{
		/// <summary>
		/// The game style, separate from CascadeType in the settings.
		/// </summary>
		SPIN,
		CASCADE,
		CLASSIC,
		// Other names the code uses for the plain spinning machine.
		NORMAL = SPIN,
		REGULAR = SPIN,
		UNKNOWN = SPIN
	}
}
