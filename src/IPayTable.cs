/*
 * Payout lookup per symbol: the listed values, one value by type and match count, and a win
 * computed from the bet. It also exposes low and high payout thresholds and the combination
 * configuration.
 */
using System.Collections.Generic;
using MelriRia;

public interface IPayTable
{
	List<PayTableValue> getPaytableValues( OddsData.SYMBOLS symbol );
	long getPayTableValue( OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches );
	long getBetMultiplierWin( OddsData.SYMBOLS symbol, long bet, int matches );
	int lowPayoutThreshold { get; }
	int highPayoutThreshold { get; }
	CombinationConfiguration combinationConfiguration { get; }
}
