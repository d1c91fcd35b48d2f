using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The bingo-frame run of SecondStrikeDisplayer. The pending symbol types are laid out evenly
	/// round the frame, the highlight runs one full lap and on to the picked type (to a slot
	/// between types on a loss), and on a win a copy of the picked type flies onto every marked
	/// reel symbol, which then becomes that type.
	/// </summary>
	public partial class SecondStrikeDisplayer
	{
		private const float k_HIGHLIGHT_STEP_TIME = 0.03f;

		IEnumerator routine(SecondStrikeWin win, Action<long> onWinEnd)
		{
			SecondStrikeResultData data = win.data;
			bool isWin = data.winningSymbol != SecondStrikeSideExperience.LOSING_SYMBOL_TYPE;
			List<int> types = new List<int>(data.otherSymbols);
			if (isWin)
			{
				types.Add(data.winningSymbol);
			}
			int slotStep = BINGO_FRAME_SLOTS_COUNT / Math.Max(types.Count, 1);

			m_FrameSprite.gameObject.SetActive(true);
			List<tk2dSprite> frameSymbols = new List<tk2dSprite>();
			for (int i = 0; i < types.Count; i++)
			{
				tk2dSprite frameSymbol = Instantiate(m_BingoFrameSymbol) as tk2dSprite;
				frameSymbol.transform.parent = transform;
				frameSymbol.transform.position = getPositionForFrameIndex(i * slotStep);
				frameSymbol.SetSprite(m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)types[i])[0]);
				frameSymbols.Add(frameSymbol);
			}

			int targetSlot = isWin ? (types.Count - 1) * slotStep : slotStep / 2;
			int steps = BINGO_FRAME_SLOTS_COUNT + (targetSlot - frameHightLightSlot % BINGO_FRAME_SLOTS_COUNT + BINGO_FRAME_SLOTS_COUNT) % BINGO_FRAME_SLOTS_COUNT;
			SoundManager.sharedManager().playEffect(m_RunSound);
			for (int i = 0; i < steps; i++)
			{
				frameHightLightSlot = (frameHightLightSlot + 1) % BINGO_FRAME_SLOTS_COUNT;
				yield return new WaitForSeconds(k_HIGHLIGHT_STEP_TIME * m_AnimationTimeMultiplier);
			}

			if (isWin)
			{
				SoundManager.sharedManager().playEffect(m_WinSound);
				List<string> spriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)data.winningSymbol);
				foreach (SecondStrikeSymbolData symbolData in data.symbolData)
				{
					if (symbolData.symbol == null)
					{
						continue;
					}
					tk2dSprite flyingSymbol = Instantiate(frameSymbols[frameSymbols.Count - 1]) as tk2dSprite;
					flyingSymbol.transform.parent = transform;
					yield return StartCoroutine(frameSymbolFlyToTargetRoutine(flyingSymbol, symbolData.symbol));
					symbolData.symbol.setSymbol(data.winningSymbol, spriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
					Color color = symbolData.symbol.sprite.color;
					color.a = 1f;
					symbolData.symbol.sprite.color = color;
					Destroy(flyingSymbol.gameObject);
				}
			}
			else
			{
				SoundManager.sharedManager().playEffect(m_LoseSound);
				yield return new WaitForSeconds(0.5f * m_AnimationTimeMultiplier);
			}

			foreach (tk2dSprite frameSymbol in frameSymbols)
			{
				Destroy(frameSymbol.gameObject);
			}
			m_FrameSprite.gameObject.SetActive(false);
			onWinEnd(win.getWinAmount());
		}
	}
}
