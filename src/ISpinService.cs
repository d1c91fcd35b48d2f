/*
 * Produces spin outcomes from a bet, a line count and options, using an odds service and a player
 * given through setters. Follow-up spin state, the free-spin count and the last win can be
 * queried. The add and decrease methods each take a feature value and return an ISpinResult.
 */
using MelriRia;

public interface ISpinService {
	void setOddsService( IOddsService oddsService );

	void setPlayer( IPlayer player );

	ResultSet getResultSet( int columns, int rows );

	ISpinResult spin( long bet, int lines, SpinOptions spinOptions );

	IGambleResult gamble( float odds, long bet );

	long LastWinAmount { get; }

	FOLLOW_UP_SPIN_TYPE hasFollowUpSpin();

	bool isFollowUpSpinScatter ();

	int getCurrentFreeSpins ();
		
	int lineNumberScoreFactor { set; get; }
	float premiumCoinScoreFactor { set; get; }
	void addInitialSideExperienceData(ResultSet results);
	ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win);
	ISpinResult addBonusToSpinResult(int bonusScore);
	ISpinResult addFreeSpinsToSpinResult(int freeSpins);
	ISpinResult decreaseFreeSpinsFromSpinResult(int freeSpins);
	IPayTable getPayTable { get; }
}
