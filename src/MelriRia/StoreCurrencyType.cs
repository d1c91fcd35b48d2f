namespace MelriRia
{
	/// <summary>
	/// Available types of currency in coin store.
	/// </summary>
	public enum StoreCurrencyType
	{
		/// <summary>
		/// COINS is zero, so an unassigned currency field defaults to COINS.
		/// </summary>
		COINS,
		PREMIUM_COINS
	}
}
