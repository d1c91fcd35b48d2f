/*
 * Each line count equals its number, but the declaration order is not numeric: TWENTY (20) comes
 * after ONE_HUNDRED (100).
 */
namespace MelriRia
{
	public enum LineQuantity
	{
	    ONE = 1,
	    FIVE = 5,
	    NINE = 9,
	    FIFTEEN = 15,
	    TWENTY_FIVE = 25,
	    THIRTY = 30,
	    THIRTY_FIVE = 35,
	    THIRTY_SIX = 36,
	    FOURTY = 40,
	    FIFTY = 50,
	    ONE_HUNDRED = 100,
	    TWENTY= 20,
	    EIGHTY = 80,
	    NINETY = 90,
	}
}
