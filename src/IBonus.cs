/*
 * Bonus round contract: setters and SetupBonus supply the denominator, resource tag and result
 * data, and StartBonus takes a score plus a callback that receives an int when the bonus ends.
 */
using UnityEngine;

public interface IBonus {
	void StartBonus( int scoreAmount, System.Action<int> onBonusEnd );

	bool ShouldShowInstructions { set; get; }

	BonusType getBonusType();
	void SetBonusDenominator( int denominator );
	void SetResourceRequestTag( string resourceRequestTag );
	void SetupBonus( IBonusResultData bonusResultData );
}
