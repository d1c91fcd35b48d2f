/*
 * Turns a coin-rain side win into a sequence of coins and shows them on a screen.
 * DisplaySideExperience splits the win amount into coin values and loads and instantiates the
 * CoinRainScreen prefab. It then routes the screen's per-coin win callback to the handler given
 * through SetOnDisplayWinGain and hands the coin list over. Most other interface members are empty
 * or return fixed values, and only coin-rain wins are reported as having something to display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class CoinRainDisplayer : ISideExperienceDisplayer
    {
        ///
        /// ISIDEEXPERIENCEDISPLAYER PROPERTIES
        ///
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { set; get; }

        public bool shouldDisableQuickSpin { set; get; }

        public bool shouldDisableStopSpin { set; get; }
        
        ///
        /// END OF ISIDEEXPERIENCEDISPLAYER PROPERTIES
        ///
        
        private Action<long> onWinGain;
        /// <summary>
        /// Tag passed to ResourceManager when loading the screen prefab.
        /// </summary>
        private string resourceRequestTag;
        
        /// <summary>
        /// Size class of a coin. CoinRainScreen uses it to pick the color and scale, and its
        /// integer value selects the sound clip.
        /// </summary>
        public enum CoinRainValueType
        {
            BIG,
            MIDDLE,
            SMALL
        };
        
        public class CoinRainValue
        {
            public long value;
            public CoinRainValueType valueType;

            public CoinRainValue(long value, CoinRainValueType valueType)
            {
                this.value = value;
                this.valueType = valueType;
            }
        }
        
        public CoinRainDisplayer(string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
        }

        #region ISideExperienceDisplayer interface
        
        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        {
        }

        public void onMaxBetPressed()
        {
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }
        
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        /// <summary>
        /// Stores the callback that OnWinGain forwards to. It may stay null, in which case coin
        /// gains are dropped.
        /// </summary>
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            this.onWinGain = onWinGain;
        }
        
        private void OnWinGain(long win)
        {
            if (onWinGain != null)
            {
                onWinGain(win);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for a win that does not implement
        /// ISideExperienceWin. Wins of any other side type are ignored, and onWinEnd is not called
        /// for them.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
            if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.COIN_RAIN_WIN)
            {
                CoinRainWin coinRainWin = (CoinRainWin)sideExperienceWin;
                
                // Coin denominations are fixed shares of the win, 1/200, 1/100 and 1/50, computed
                // with integer division. For a win of 1000 they are 5, 10 and 20.
                long small = coinRainWin.getWinAmount() / 200;
                long middle = coinRainWin.getWinAmount() / 100;
                long big = coinRainWin.getWinAmount() / 50;
                
                // These three instances are added to the result list again and again, so the list
                // holds shared objects that must not be changed per coin.
                List<CoinRainValue> rawCoinRainValues = new List<CoinRainValue>()
                {
                    new CoinRainValue(small, CoinRainValueType.SMALL),
                    new CoinRainValue(middle, CoinRainValueType.MIDDLE),
                    new CoinRainValue(big, CoinRainValueType.BIG)
                };

                List<CoinRainValue> rainValues = new List<CoinRainValue>();

                long rest = coinRainWin.getWinAmount();
                // Draws coins until the whole amount is used. Once rest drops under the small
                // value, or the win is below 50 so that big is 0, one SMALL coin takes what is
                // left. A pick larger than rest, or of value 0, adds nothing and the loop draws
                // again. For a win of 1003, coins of 5, 10 or 20 are drawn until rest is 3, and
                // then a SMALL coin of 3 ends the loop.
                while (rest > 0)
                {
                    CoinRainValue pickedValue = null;
                    if (rest < small || big == 0)
                    {
                        pickedValue = new CoinRainValue(rest, CoinRainValueType.SMALL);
                    }
                    else
                    {
                        int randomValue = UnityEngine.Random.Range(0, rawCoinRainValues.Count);
                        pickedValue = rawCoinRainValues[randomValue];
                        if (pickedValue.value == 0)
                        {
                            continue;
                        }
                    }

                    if (pickedValue.value <= rest)
                    {
                        rest -= pickedValue.value;
                        rainValues.Add(pickedValue);
                    }
                }

                // The screen consumes the list and calls back when it closes. onWinEnd always
                // receives 0 here; this class passes the amounts on only through OnWinGain.
                GameObject coinRainScreenPrefab = ResourceManager.sharedManager.LoadPrefab("CoinRainScreen", resourceRequestTag);
                GameObject coinRainScreenInstance = GameObject.Instantiate(coinRainScreenPrefab);
                CoinRainScreen coinRainScreen = coinRainScreenInstance.GetComponent<CoinRainScreen>();
                coinRainScreen.onDisplayWin = OnWinGain;
                coinRainScreen.Display(rainValues, () =>
                {
                    onWinEnd(0);
                });
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }
        
        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        /// <summary>
        /// True only for coin-rain wins. Like DisplaySideExperience, it throws on a win that is not
        /// an ISideExperienceWin.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
            if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.COIN_RAIN_WIN)
            {
                return true;
            }
            return false;
        }
        
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }
        
        public void OnMachineExit()
        {
        }
        
        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
        
        #endregion
    }
}
