/// <summary>
/// Pay table value represents one set of values for a specific symbol. i.e {0,5,10,15,20}
/// Also represents the way these values should be treated type wise.
/// For example, if type == PayTableValueType.BET_MULTIPLIER, the multiplier should be multiplied by betAmount.
/// </summary>
public class PayTableValue
{
    public enum PayTableValueType
    {
        SPECIAL,        //The values for these types of symbols are not their predefined values. They have special values.
        BET_MULTIPLIER,  //The values for these symbols are to be multiplied by the bet amount.
        /// <summary>
        /// No value in this file is built with this type.
        /// </summary>
        MIN_MATCH,
        PLAIN_CHIPS = SPECIAL,

    }
    public PayTableValue(PayTableValueType type, int[] values)
    {
        this.type = type;
        this.values = values;
    }
    public PayTableValueType type { get; private set; }
    public int[] values { get; private set; }

}
