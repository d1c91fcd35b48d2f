/*
 * Handles the second-strike side experience for both the reel and the director. ReelSecondStrike
 * points second-strike symbol data at its landed Symbol, and holds reels still on a spin that
 * follows a result containing second-strike symbols. SecondStrikeDirector turns the spin's
 * second-strike result data into a SecondStrikeWin after line display, and again at one extra
 * position chosen by whether the spin has a scatter. Both sides find the data by its type tag
 * using an as-cast, so a missing or differently typed entry changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MelriRia
{
    public class ReelSecondStrike : ISideExperienceOnReel
    {
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // Only the first matching entry is set; the as-cast yields null for a mismatched
            // class, and that case is skipped.
            SecondStrikeSymbolData data = symbolData.sideExperiences.Find(match => match.type == SideExperienceDataType.SECOND_STRIKE_DATA) as SecondStrikeSymbolData;
            if (data != null)
            {
                data.symbol = symbol;
            }
        }

        public void Reset()
        {
        }

        public void OnReelMovementStop(int reelIndex)
        {
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
            
        }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {

            SecondStrikeResultData previousResultData = previousSpinResult.resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.SECOND_STRIKE_DATA) as SecondStrikeResultData;
            // Example: a previous result carrying three second-strike symbols returns false, so
            // this reel is not animated; no such data, or an empty array, returns true.
            // previousSpinResult and its resultSet must not be null.
            if (previousResultData != null && previousResultData.symbolData.Length != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
        }

        public void HandleStripList(List<Symbol> stripList)
        {
        }
    }

    public class SecondStrikeDirector : ISideExperienceDirector
    {

        bool m_AlreadyCalled;
        public SecondStrikeDirector()
        {
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {

            SecondStrikeResultData data = spinResult.resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.SECOND_STRIKE_DATA) as SecondStrikeResultData;
            if (data != null)
            {
                return new SecondStrikeWin(SideExperienceWinPosition.AFTER_LINE_DISPLAY, data);
            }
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            // With a scatter only BEFORE_SCATTER_DISPLAY matches, and without one only
            // BEFORE_SPIN_END, so at most one of those two positions yields a win.
            if (spinResult.hasScatter==true?winPosition == SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY : winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
            {
                SecondStrikeResultData data = spinResult.resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.SECOND_STRIKE_DATA) as SecondStrikeResultData;
                if (data != null)
                {
                   return new SecondStrikeWin(winPosition, data);
                }
            }
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }

    }
