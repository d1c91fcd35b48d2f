namespace MelriRia
{
	/// <summary>
	/// The collect bonus for a level: the base amount plus a rise per level, from the app settings
	/// of the regular (hourly) or the coin-store collect.
	/// </summary>
	public static class CollectComponent
	{
		public static int getCollectBonus(int level, eCollectComponentType collectType)
		{
			AppSettingsManager settings = AppSettingsManager.Instance;
			if (collectType == eCollectComponentType.COIN_STORE_COLLECT)
				return settings.HourlyCoinStoreBaseAmountValue + settings.HourlyCoinStoreLevelRise * level;
			return settings.HourlyBonusBaseAmountValue + settings.HourlyBonusLevelRise * level;
		}
	}
}
