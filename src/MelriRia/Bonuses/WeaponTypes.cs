/*
 * Three weapon choices ROCK, PAPER and SCISSORS, valued 0 to 2.
 */
namespace MelriRia.Bonuses
{
	public enum WeaponTypes
	{
		ROCK,
		PAPER,
		SCISSORS
	}
}
