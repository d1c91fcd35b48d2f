/*
 * Holds the spin counters, including spins since the last flying sack and since the last diamond
 * sack. CurrentFreeSpins clamps negative assignments, so setting -3 stores 0.
 */
using UnityEngine;

public class SpinCounters
{
    private int _freeSpinsCount;

    public int NumOfSpins { get; set; }

    public int NumOfSpinsBetweenFlyingSack { get; set; }
    public int NumOfSpinsBetweenDiamondSack { get; set; }

    public int CurrentFreeSpins
    {
        get
        {
            return _freeSpinsCount;
        }
        set
        {
            _freeSpinsCount = value;

            if (_freeSpinsCount < 0)
            {
                _freeSpinsCount = 0;
            }
        }
    }
}
