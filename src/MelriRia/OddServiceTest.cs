namespace MelriRia
{
	/// <summary>
	/// OddService for creating simple Mock.. to use instead of default OddService when required
	/// </summary>
    public class OddServiceTest: OddService
    {
        public OddServiceTest(MachineSettings settings) : base(settings)
        {

        }
	    /// <summary>
	    /// No request is sent, so the default tables from construction stay in use.
	    /// </summary>
	    public override void pollOdds(IPlayer player, int lines){ }
    }
}
