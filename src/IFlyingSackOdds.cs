/*
 * Read-only defaults for the flying sack and diamond features: odds, spins between appearances,
 * and minimum and maximum win.
 */
using UnityEngine;

public interface IFlyingSackOdds
{
	int DEFAULT_ODDS_FLYING_SACK					{ get; }
	int DEFAULT_SPINS_BETWEEEN_FLYING_SACK			{ get; }
	int DEFAULT_FLYING_SACK_MIN_WIN					{ get; }
	int DEFAULT_FLYING_SACK_MAX_WIN					{ get; }
	int DEFAULT_ODDS_DIAMOND						{ get; }
	int DEFAULT_SPINS_BETWEEEN_DIAMOND				{ get; }
	int DEFAULT_DIAMOND_MIN_WIN						{ get; }
	int DEFAULT_DIAMOND_MAX_WIN						{ get; }
}
