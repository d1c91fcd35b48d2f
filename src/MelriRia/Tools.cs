using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// Contains commonly used functions.
	/// </summary>
	public static class Tools
	{
		public const string k_coinToShootAtBalanceName = "Prefabs/coin_to_shoot_at_balance_object";
		public const string k_premiumCoinToShootAtBalanceName = "Prefabs/premium_coin_to_shoot_at_balance_object";

		private static readonly string[] memorySizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" }; 

		/// <summary>
		/// Converts the value into a format nice to display on screen. (1000 becomes 1,000).
		/// </summary>
		/// <returns>The numeric format string.</returns>
		public static string getNumericFormatString(this long value)
		{
			// "N0" rounds to whole units and groups digits using the current culture, so the
			// separator can be a period or a space depending on locale.
			return value.ToString("N0");
		}
		/// <summary>
		/// Converts the value into a format nice to display on screen. (1000 becomes 1,000).
		/// </summary>
		/// <returns>The numeric format string.</returns>
		public static string getNumericFormatString(this int value)
		{
			return value.ToString("N0");
		}
		/// <summary>
		/// Converts the value into a format nice to display on screen. (1000 becomes 1,000).
		/// </summary>
		/// <returns>The numeric format string.</returns>
		public static string getNumericFormatString(float value)
		{
			return value.ToString("N0");
		}

		/// <summary>
		/// Formats a price as a dollar amount with the cents in a sup tag, for example 4.99 becomes
		/// "$4&lt;sup&gt;99&lt;/sup&gt;".
		/// </summary>
		public static string getPriceString(double price)
		{
			// Formatting uses the invariant culture, so the decimal separator is always a period
			// and the split on '.' gives two parts.
			string[] priceParts = price.ToString("N2", System.Globalization.CultureInfo.InvariantCulture).Split('.');
			string resultPrice = "$" + priceParts[0] + "<sup>"+ priceParts[1] +"</sup>";
			return resultPrice;
		}

		/// <summary>
		/// Integer division by 1024 floors each step, for example 1536 bytes gives "1 KB" and
		/// 1048576 gives "1 MB".
		/// </summary>
		public static string convertToMemoryStringFormat(long value)
		{
			int suffixIndex = 0;
			// Stops once the value is below 1024, so values under 1024, including zero and
			// negatives, stay in "bytes".
			while (value / 1024 >= 1)
			{
				value /= 1024;
				suffixIndex++;
			}
			
			return string.Format("{0} {1}", value, memorySizeSuffixes[suffixIndex]);
		}

		/// <summary>
		/// Picks the suffix from the count of decimal digits and truncates, for example 1234567 has
		/// 7 digits and gives "1M".
		/// </summary>
		public static string convetToThreeDigitWithEnding(this long value)
		{
			// A minus sign counts toward the length, so negative values reach the next suffix one
			// digit earlier.
			int l = value.ToString().Length;
			string ending = string.Empty;
			int decimalPoints = 0;// will hold amount to divide by for decimal conversion.
			if (l > 3 && l <= 6)
			{
				ending = "K";
				decimalPoints = 3;
			}
			else if (l > 6 && l <= 9)
			{
				ending = "M";
				decimalPoints = 6;
			}
			else if (l > 9)
			{
				ending = "B";
				decimalPoints = 9;
			}
			
			// The power of ten comes from a float Pow, so 10^9 is exact but larger exponents are
			// not used here.
			long newValue = value / (long)Mathf.Pow(10, decimalPoints);
			return getNumericFormatString(newValue) + ending;
		}
		
		/// <summary>
		/// Converts a value to three digits with ending. (1000 becomes 1.0K)
		/// </summary>
		/// <returns>The to three digit with ending.</returns>
		public static string convertToThreeDigitWithDecimal(float value)
		{
			// ignore the function formatting for numbers lower than 1000
			if (value < 1000)
			{
				// If it's close to a whole number, just return the whole number.
				if ((value % 1) == 0 || (value % 1) <  .01 || (1 - (value % 1)) <  .01)
				{
					return ((int)value).ToString();
				}
				return value.ToString("0.00");
			}
			// Length comes from the whole part only, so the decimal point and fraction digits do
			// not count as digits.
			int l = ((long)value).ToString().Length;
			string ending = string.Empty;
			int zeros = 0;
			if (l > 3)
			{
				// Length mod 3 picks the decimals: 4 digits keeps two and 5 digits keeps one; 6
				// digits keeps none and goes to the integer version.
				if (l % 3 == 1)
				{
					zeros = 2;
				}
				else if (l %3 == 2)
				{
					zeros = 1;
				}
				else 
				{
					// There are zero 0s to deal with, so this value does not have any significant numbers after the thousands bar.
					// So we remove the decimal formatting and return floor value with ending.
					return convetToThreeDigitWithEnding((long)value);
				}
			}
			string zeroString = "0.";
			for (int i = 0; i < zeros; i++)
			{
				zeroString += "0";
			}
			
			if (l > 3 && l <= 6)
			{
				ending = "K";
				value = value / 1000;
			}
			else if (l > 6 && l <= 9)
			{
				ending = "M";
				value = value / 1000000;
			}
			else if (l > 9)
			{
				ending = "B";
				value = value / 1000000000;
			}
			
			// The format is "0.0" or "0.00", for example 1234 / 1000 = 1.234 becomes "1.23".
			string newValue = value.ToString(zeroString);
			// Two decimals ending in 0 lose that 0, for example "1.20" becomes "1.2".
			if (zeros == 2 && newValue[newValue.Length - 1] == '0')
			{
				newValue = newValue.Remove(newValue.Length - 1, 1);
			}
			else if (zeros == 1 && newValue[newValue.Length - 1] == '0')
			{
				// One decimal ending in 0 loses the period as well, for example "12.0" becomes
				// "12".
				newValue = newValue.Remove(newValue.Length - 2, 2);
			}
			
			return newValue + ending;
		}

		/// <summary>
		/// Changes the given button's text.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="newEnglishText">New english text.</param>
		public static void changeText(tk2dUIItem button, string newEnglishText)
		{
			if (button == null)
			{
				return;
			}

			// LocalisedText is used first, and the plain tk2dTextMesh is used only when the button
			// has none.
			LocalisedText textComponent = button.GetComponentInChildren<LocalisedText>();
			if (textComponent != null)
			{
				textComponent.SetText(newEnglishText);
			}
			else
			{
				tk2dTextMesh text = button.GetComponentInChildren<tk2dTextMesh>();
				if (text != null)
					text.text = newEnglishText;
			}
		}
		/// <summary>
		/// Opens the url.
		/// </summary>
		/// <param name="url">URL.</param>
		public static void openUrl(string url)
		{
			Debug.Log("Opened url: " + url);
			if (!string.IsNullOrEmpty(url))
			{
				Application.OpenURL(url);
			}
		}

		/// <summary>
		/// Returns after x amount of seconds and resumes routine.
		/// </summary>
		/// <returns>The end time.</returns>
		/// <param name="wait">Wait.</param>
		/// <param name="then">Then.</param>
		public static IEnumerator waitRoutine(float wait, Action then)
		{
			// After the delay the callback waits for the end of the frame, so it runs after that
			// frame's rendering; then must not be null.
			yield return new WaitForSeconds(wait);
			yield return new WaitForEndOfFrame();
			then.Invoke();
		}

		/// <summary>
		/// Shows a button as disabled. Does not actually disable the button however.
		/// </summary>
		/// <param name="targetButton">Target button.</param>
		/// <param name="disabledSpriteName">Disabled sprite name.</param>
		public static void showAsDisabled(tk2dUIItem targetButton, string disabledSpriteName)
		{
			if (targetButton == null)
			{
				return;
			}
			// The text meshes are gathered before the sprite swap, and only their alpha changes
			// while their color stays.
			tk2dTextMesh[] components = targetButton.GetComponentsInChildren<tk2dTextMesh>();
			
			// Disable button's appearance.
			if (disabledSpriteName != null)
				replaceSprite(targetButton, disabledSpriteName);
			// make text transparent.
			foreach (tk2dTextMesh component in components)
			{
				Color newColor = component.color;
				newColor.a = .5f;
				component.color = newColor;
			}
		}

		/// <summary>
		/// Disables the button, and makes its text transparent.
		/// </summary>
		/// <param name="targetButton">Target button.</param>
		/// <param name="disabledSpriteName">Disabled sprite name.</param>
		public static void disableButton(tk2dUIItem targetButton, string disabledSpriteName = null)
		{
			if (targetButton == null) return;
			
			// Disable button.
			targetButton.enabled = false;
			
			showAsDisabled(targetButton, disabledSpriteName);
		}

		public static bool IS_IPad()
		{
			return false;
		}

		/// <summary>
		/// Gets the name of the platform.
		/// </summary>
		/// <returns>The platform name.</returns>
		public static string getPlatformName()
		{
			// The real platform name is read but then replaced, so the return value is always
			// "Android".
			string platformString = Application.platform.ToString();
			
			platformString = "Android";
			return platformString;
		}

		/// <summary>
		/// Makes a UI button appear enabled.
		/// </summary>
		/// <param name="targetButton">Target button.</param>
		/// <param name="enabledSpriteName">Enabled sprite name.</param>
		public static void enableButton(tk2dUIItem targetButton, string enabledSpriteName = null)
		{
			if (targetButton == null) return;
			
			// Enable button.
			targetButton.enabled = true;
			
			tk2dTextMesh[] components = targetButton.GetComponentsInChildren<tk2dTextMesh>();
			
			// enable the button's sprite.
			if (enabledSpriteName != null)
				replaceSprite(targetButton, enabledSpriteName);
			// Make text opaque.
			foreach (tk2dTextMesh component in components)
			{
				Color newColor = component.color;
				newColor.a = 1f;
				component.color = newColor;
			}
		}
		
		/// <summary>
		/// Replaces the sprite of a button.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="spriteName">Sprite name.</param>
		public static void replaceSprite(tk2dUIItem target, string spriteName)
		{
			if (target == null) return;
			
			tk2dSprite sprite = target.GetComponentInChildren<tk2dSprite>();
			if (sprite)
			{
				sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
			}
		}

		/// <summary>
		/// Shoots a coin from one place to another after a delay.
		/// </summary>
		/// <param name="speed">Movement duration.</param>
		private static void shootCoin(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float speed, float delay, GameObject coinObject)
		{
			// Hidden until the tween begins, so the coin does not appear at its start point during
			// its delay in the chain.
			coinObject.SetActive(false);
			coinObject.transform.position = from;

			GoTweenConfig config = new GoTweenConfig();
			PositionTweenProperty movementPosition = new PositionTweenProperty(to, false);
			config.addTweenProperty(movementPosition);
			config.setEaseType(GoEaseType.SineOut);

			GoTween tween = new GoTween(coinObject.transform, speed, config);
			tween.setOnBeginHandler(delegate(AbstractGoTween t) {
				coinObject.SetActive(true);
			} );
			
			GoTweenChain chain = new GoTweenChain();
			chain.appendDelay(delay);
			chain.append(tween);
			chain.setOnCompleteHandler(delegate(AbstractGoTween t) {
				SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
				// Each coin destroys its own instance when its chain ends, so the caller does not
				// need to clean up.
				UnityEngine.Object.DestroyImmediate(coinObject.gameObject);
			});
			chain.play();
		}

		private class ShootingCoinsData
		{
			public int numberOfCoins {get; set;}
			public float delayBetweenCoins {get; set;}
			public float duration {get; set;}
			public UnityEngine.Vector3 shootFrom {get; set;}
			public UnityEngine.Vector3 shootTo {get; set;}
			public float speed {get; set;}
		}

		public static void ShootCoinsAt(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float duration, int numberOfCoins, MonoBehaviour target)
		{
			// Ten percent of the duration is one coin's flight and the rest is spread across start
			// delays, for example 2 s with 4 coins gives 0.2 s flights and 0.45 s apart.
			float speed = 0.1f * duration;
			float totalDuration = (duration - speed);
			// numberOfCoins of zero divides by zero; the loop then spawns nothing.
			float delayBetweenCoins = (totalDuration / (float)numberOfCoins);
			shootCoinsAtBalance( new ShootingCoinsData() {
				delayBetweenCoins = delayBetweenCoins,
				duration = totalDuration,
				numberOfCoins = numberOfCoins,
				shootFrom = from,
				shootTo = to,
				speed = speed
			});
		}

		public static void ShootPremiumCoinsAt(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float duration, int numberOfCoins, MonoBehaviour target)
		{
			float speed = 0.1f * duration;
			float totalDuration = (duration - speed);
			float delayBetweenCoins = (totalDuration / (float)numberOfCoins);
			shootPremiumCoinsAtBalance( new ShootingCoinsData() {
				delayBetweenCoins = delayBetweenCoins,
				duration = totalDuration,
				numberOfCoins = numberOfCoins,
				shootFrom = from,
				shootTo = to,
				speed = speed
			});
		}

		private static void shootPremiumCoinsAtBalance(ShootingCoinsData data)
		{
			float additionalDelay = 0f;
			GameObject source = Resources.Load<GameObject>(k_premiumCoinToShootAtBalanceName);
			for (int i = 0; i < data.numberOfCoins; i++) {
				GameObject newCoin = UnityEngine.Object.Instantiate<GameObject>(source);
				// The first coin already waits one gap, because the delay increases before it is
				// used.
				shootCoin(data.shootFrom, data.shootTo, data.speed, additionalDelay += data.delayBetweenCoins, newCoin);
			}
		}

		/// <summary>
		/// Shoots the coins at the balance over time.
		/// </summary>
		/// <param name="data">Shooting data.</param>
		private static void shootCoinsAtBalance(ShootingCoinsData data)
		{
			float additionalDelay = 0f;
			GameObject source = Resources.Load<GameObject>(k_coinToShootAtBalanceName);
			for (int i = 0; i < data.numberOfCoins; i++) {
				GameObject newCoin = UnityEngine.Object.Instantiate<GameObject>(source);
				shootCoin(data.shootFrom, data.shootTo, data.speed, additionalDelay += data.delayBetweenCoins, newCoin);
			}
		}

		/// <summary>
		/// Returns the random index.
		/// </summary>
		/// <returns>The random index.</returns>
		/// <param name="weightsArray">Array of weights.</param>
		public static int getRandomIndexFromWeightsArray(int[] weightsArray)
		{
			int maxWeight = 0;
			for (int i = 0; i < weightsArray.Length; i++)
			{
				maxWeight += weightsArray[i];
			}
			
			// An empty array or all zero weights return -1, so callers must check for it before
			// indexing.
			if (maxWeight == 0)
			{
				return -1;
			}
			
			// The range is 1..sum inclusive, and a zero-weight entry can never win because rand
			// must reach 0 on a positive step.
			int rand = UnityEngine.Random.Range(1, maxWeight+1);
			for (int i = 0; i < weightsArray.Length; i++)
			{
				rand -= weightsArray[i];
				if (rand <= 0)
				{
					return i;
				}
			}
			
			// return -1 on error
			return -1;
		}
		
		/// <summary>
		/// Returns a random property.
		/// </summary>
		/// <returns>The random property.</returns>
		/// <param name="weighted_properties">Weighted_properties.</param>
		public static T getRandomProperty<T>(this T[] weighted_properties) where T : IWeightedProperty
		{
			int maxWeight = 0;
			for (int i = 0; i < weighted_properties.Length; i++)
			{
				maxWeight += weighted_properties[i].Weight;
			}
			// The range is 0..sum-1 here, unlike the index version; an empty array throws on
			// weighted_properties[0].
			int randValue = UnityEngine.Random.Range(0, maxWeight);
			int currMaxFoundWeight = 0;
			for (int i = 0; i < weighted_properties.Length; i++)
			{
				currMaxFoundWeight += weighted_properties[i].Weight;
				if (randValue < currMaxFoundWeight)
				{
					return weighted_properties[i];
				}
			}
			return weighted_properties[0];
		}

		// Turns a Dictionary<string, string> into a string that can be sent from Unity to objective c.
		public static string dictionaryToString(Dictionary<string, string> dictionary)
		{
			StringBuilder sb = new StringBuilder();
			bool firstItem = true;
			foreach (KeyValuePair<string, string> entry in dictionary)
			{
				if (firstItem)
				{
					firstItem = false;
				}
				else
				{
					// Keys and values are not escaped, so a ';' or '=' inside them breaks the
					// key=value;key=value format.
					sb.Append(";");
				}
				sb.AppendFormat("{0}={1}", entry.Key, entry.Value);
			}
			
			string parameters = sb.ToString();
			return parameters;
		}

		/// <summary>
		/// Sets the layer recursively.
		/// </summary>
		/// <param name="objectToChange">Object to change.</param>
		public static void SetLayerRecursively(this GameObject objectToChange, int newLayer) 
		{
			if (null == objectToChange) 
			{
				return;
			}
			objectToChange.layer = newLayer;
			
			foreach (Transform child in objectToChange.transform) 
			{
				// Child transforms can be destroyed during the loop, and the Unity null check
				// skips them.
				if (null == child) 
				{
					continue;
				}
				SetLayerRecursively(child.gameObject, newLayer);
			}
		}
		/// <summary>
		/// Fades the sprite renderers recursively.
		/// </summary>
		/// <param name="transformToFade">Transform to fade.</param>
		/// <param name="fadeTime">Fade time.</param>
		/// <param name="targetAlpha">Target alpha.</param>
		public static void fadeOutRecursively(Transform transformToFade, float fadeTime, float targetAlpha)
		{
			List<Transform> transforms = new List<Transform>();
			transforms = getChildrenOfTransRecursive(transformToFade);
			foreach (Transform t in transforms) 
			{
				if(t.GetComponent<tk2dSprite>() != null){
					// Earlier fades on the same target are killed first so they do not fight the
					// new tween; TextMeshPro fades are not killed.
					Go.killAllTweensWithTarget(t.GetComponent<tk2dSprite>());
					Go.addTween(t.GetComponent<tk2dSprite>().Fade(fadeTime, targetAlpha));
				}
				if(t.GetComponent<SpriteRenderer>() != null){
					Go.killAllTweensWithTarget(t.GetComponent<SpriteRenderer>());
					Go.addTween(t.GetComponent<SpriteRenderer>().Fade(fadeTime, targetAlpha));
				}

				if(t.GetComponent<TextMeshPro>() != null){
					Go.addTween(t.GetComponent<TextMeshPro>().Fade(fadeTime, targetAlpha));
				}
			}
		}
		// Returns the children of the given trans form as well as their childrens.
		private static List<Transform> getChildrenOfTransRecursive(Transform transformToRecurse)
		{
			List<Transform> transforms = new List<Transform>();
			// GetComponentsInChildren already includes the root and all descendants, so the
			// recursion below adds descendants again and a deep child is faded several times.
			transforms.AddRange(transformToRecurse.GetComponentsInChildren<Transform>());
			List<Transform> childTrans = new List<Transform>();
			
			foreach (Transform t in transformToRecurse) 
			{
				childTrans.AddRange(getChildrenOfTransRecursive(t));
			}
			
			transforms.AddRange(childTrans);
			return transforms;
		}
	}
}
