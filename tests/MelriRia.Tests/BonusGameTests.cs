using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia;
using MelriRia.Bonuses;
using UnityEngine;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	/// <summary>
	/// A bonus won on a spin, shown as Machine.DisplayBonus shows it (the machine's "bonus" prefab,
	/// request tag, lowest denomination, result data, StartBonus with the spin's score) and paid as
	/// Machine.onBonusEnded pays it (SpinService.addBonusToSpinResult).
	/// </summary>
	public class BonusGameTests : SlotTest
	{
		const string Tag = "SLOT_LINES";
		int? endedWith;

		static T Child<T>(GameObject parent, string name) where T : Component { return CardHost.Child<T>(parent, name); }

		static void Inspector(object component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		}

		ISpinResult SpinABonus()
		{
			Load(Tag, new[] { SYMBOLS.BONUS, SYMBOLS.BONUS, SYMBOLS.BONUS, SYMBOLS.NORMAL_1, SYMBOLS.NORMAL_2 });
			CardHost.Sound();
			AnalyticsManager.sharedManager().setPlayer(player);
			ISpinResult result = Spin();
			Assert.True(result.hasBonus);
			return result;
		}

		/// <summary>Machine.DisplayBonus's calls on the bonus the machine's prefab holds.</summary>
		AbstractBonus Display(ISpinResult spin)
		{
			GameObject bonusObject = UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("bonus", Tag));
			AbstractBonus bonus = bonusObject.GetComponent<AbstractBonus>();
			EngineLoop.RunFrames(1);
			bonus.SetResourceRequestTag(Tag);
			bonus.SetBonusDenominator(settings.LOWEST_BONUS_DENOMINATION);
			bonus.SetupBonus(spin.bonusResult.bonusResultData);
			bonus.StartBonus(spin.bonusResult.bonusScore, score => endedWith = score);
			return bonus;
		}

		/// <summary>Machine.onBonusEnded: the score the bonus ended with is paid as score x multiplier x bet.</summary>
		void AssertPaid(ISpinResult spin, long balanceBefore)
		{
			Assert.Equal(spin.bonusResult.bonusScore, endedWith);
			ISpinResult paid = service.addBonusToSpinResult(endedWith.Value);
			long win = (long)spin.bonusResult.bonusScore * spin.bonusResult.bonusMultiplier * Bet;
			Assert.True(win > 0);
			Assert.Equal(win, paid.bonusResult.bonusWin);
			Assert.Equal(balanceBefore + win, player.getBalance());
		}

		[Fact]
		public void PickingGameRevealsTheGeneratedPrizesByClicksAndEndsWithTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Prefab(Tag + "/bonus", typeof(BoxCollider), typeof(Screen), typeof(ItemSelectionBonus),
				typeof(FixedLengthResultsGeneratorComponent), typeof(FixedLengthItemSelectionAnimator));
			var generator = prefab.GetComponent<FixedLengthResultsGeneratorComponent>();
			int d = settings.LOWEST_BONUS_DENOMINATION;
			Inspector(generator, "stripLength", 5);
			Inspector(generator, "possibleItemResults", new List<int> { d, 2 * d, 4 * d, 8 * d });
			var animator = prefab.GetComponent<FixedLengthItemSelectionAnimator>();
			animator.spriteNames = new List<string> { "x1", "x2", "x4", "x8" };
			animator.soundsPerItem = new List<AudioClip> { null, null, null, null };
			animator.instructions = new GameObject("instructions");
			animator.instructions.transform.parent = prefab.transform;
			GameObject sign = new GameObject("sign");
			sign.transform.parent = prefab.transform;
			animator.scoreTextObject = Child<tk2dTextMesh>(sign, "score").gameObject;
			animator.AddedScoreTextPrefab = Prefab(Tag + "/addedScore", typeof(tk2dTextMesh));
			animator.ITEM_SCALE_TWEEN_DURATION = 0.2f;
			animator.SCORE_RAISING_DURATION = 0.5f;
			for (int i = 0; i < 9; i++)
			{
				var item = Child<ItemSelectionBonusItem>(prefab, "item" + i);
				item.button = item.gameObject.AddComponent<tk2dUIItem>();
				item.sprite = item.gameObject.AddComponent<tk2dSprite>();
			}

			ItemSelectionBonus bonus = (ItemSelectionBonus)Display(spin);
			var scoreText = (tk2dTextMesh)bonus.GetComponent<FixedLengthItemSelectionAnimator>().scoreTextObject.GetComponent(typeof(ITextComponent));
			Assert.Equal(spin.bonusResult.bonusScore, bonus.resultsAsList.Sum(e => (int)e.EntryValue));
			Assert.Equal(5, bonus.resultsAsList.Count);
			ItemSelectionBonusItem[] items = bonus.GetComponentsInChildren<ItemSelectionBonusItem>();
			Assert.Equal(9, items.Length);
			EngineLoop.RunFrames(2);
			for (int i = 0; i < 5; i++)
			{
				items[i].button.SimulateClick();
				EngineLoop.RunSeconds(1f);
				Assert.Equal("x" + (int)bonus.resultsAsList[i].EntryValue / d, items[i].sprite.CurrentSprite.name);
			}
			items[5].button.SimulateClick();
			Assert.True(items[5].button.enabled);
			EngineLoop.RunSeconds(3f);
			Assert.Equal(Tools.getNumericFormatString(spin.bonusResult.bonusScore), scoreText.text);
			Assert.True(bonus == null);
			AssertPaid(spin, balance);
		}
	}
}
