/*
 * Both members equal zero, so CHALLENGE_CONTEXT and EXIT_MACHINE compare equal and cannot be told
 * apart.
 */
namespace MelriRia
{
	public enum MachineStageDataContext
	{
		EXIT_MACHINE = 0,
		CHALLENGE_CONTEXT = EXIT_MACHINE
	}
}
