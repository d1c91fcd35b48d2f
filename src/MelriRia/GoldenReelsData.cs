namespace MelriRia
{
	/// <summary>
	/// Golden reels result data, contains all the side experience information needed
	/// </summary>	
	public class GoldenReelsResultData : ISideExperienceResultData
	{
		public GoldenReelsSideExperience.SpinEvent[]	spinEvents;
		public long 									win;

		public GoldenReelsResultData(GoldenReelsSideExperience.SpinEvent[] spin_events, long win)
		{
			this.spinEvents = spin_events;
			this.win = win;
		}

		/// <summary>
		/// The side experience data type.
		/// </summary>
		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.GOLDEN_REELS_DATA; }
		}
	}

	/// <summary>
	/// Filled in later by ReelGoldenReels.HandleResultSymbol with the on-screen symbol and reel,
	/// which the displayer needs to draw the frames.
	/// </summary>
	public class GoldenReelsSymbolData : ISideExperienceSymbolData
	{
		public Symbol symbol;
		public Reel reel;

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.GOLDEN_REELS_DATA; }
		}
	}
}
