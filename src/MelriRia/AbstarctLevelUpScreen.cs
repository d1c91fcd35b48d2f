using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the level-up pop-ups. Create shows the stage's level-up screen, either from its
	/// prefab or from the level-up scene the caller has just loaded, and hands it the new level,
	/// the bonus and the close callback.
	/// </summary>
	public abstract class AbstarctLevelUpScreen : MonoBehaviour
	{
		public delegate void OnClose();

		protected Screen screen;
		protected int newLevel;
		protected long bonusAmount;
		protected OnClose onCloseCallback;

		public abstract void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback);

		public static AbstarctLevelUpScreen Create(bool useScene, int newLevel, long bonusAmount, string resourceRequestTag, OnClose onCloseCallback)
		{
			AbstarctLevelUpScreen levelUpScreen;
			if (useScene)
			{
				levelUpScreen = FindObjectOfType<AbstarctLevelUpScreen>();
			}
			else
			{
				GameObject prefab = ResourceManager.sharedManager.LoadPrefab("LevelUpScreen", resourceRequestTag);
				levelUpScreen = (AbstarctLevelUpScreen)((GameObject)Instantiate(prefab)).GetComponent(typeof(AbstarctLevelUpScreen));
			}
			levelUpScreen.Construct(newLevel, bonusAmount, onCloseCallback);
			return levelUpScreen;
		}
	}
}
