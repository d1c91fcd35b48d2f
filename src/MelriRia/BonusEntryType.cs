namespace MelriRia
{
    /// <summary>
    /// Tells whether a bonus entry holds a decimal value or an enum value. DecimalValue is 0, which
    /// is the default.
    /// </summary>
    public enum BonusEntryType
    {
       DecimalValue,
	   EnumValue,
	   // Other names the bonus games use for the numeric (score) entry.
	   Number = DecimalValue,
	   IntValue = DecimalValue,
	   ScoreInSlotBonus = DecimalValue
   }
}
