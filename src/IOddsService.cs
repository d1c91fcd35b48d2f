/*
 * Supplies spin odds. Defaults can be loaded, pollOdds takes a player and a line count, and
 * getCurrentOdds chooses odds from optional spin counters and the free-spin state.
 */
using MelriRia;

public interface IOddsService {
	void loadDefaultOdds();
	void pollOdds( IPlayer player, int lines );
	OddsTypeData getCurrentOdds( SpinCounters spinCounters = null, bool inFreeSpins = false );
	FlyingSackData getSackOdds();
	string getOddsId();
	void addSideExperienceParser(ISideExperienceOdds sideExperienceOddsToAdd);
	void IncrementSpin();
}
