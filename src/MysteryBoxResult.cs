/*
 * Computes a mystery box prize once, at construction: bet times a randomly drawn factor times the
 * multiplier, never less than 30000. Result exposes the prize and also lets callers overwrite it.
 */
using System;
using UnityEngine;

public class MysteryBoxResult
{
    private long m_result;
    private long MYSTERY_MIN_WIN_AMOUNT = 30000;
    private int[] MYSTERY_NUMBER_OF_POSSIBLE_WIN_AMOUNTS = { 10, 10, 15, 20 };

    public MysteryBoxResult(long bet, int multiplier)
    {
        // 10 fills two of the four slots, so it is drawn half the time. For example, bet 100,
        // multiplier 2 and factor 15 give 3000, which is raised to 30000.
        int winAmountBet = MYSTERY_NUMBER_OF_POSSIBLE_WIN_AMOUNTS[UnityEngine.Random.Range(0, MYSTERY_NUMBER_OF_POSSIBLE_WIN_AMOUNTS.Length)];

        m_result = bet * winAmountBet * multiplier;
        if (m_result < MYSTERY_MIN_WIN_AMOUNT)
            m_result = MYSTERY_MIN_WIN_AMOUNT;
    }

    public long Result
    {
        get
        {
            return m_result;
        }
        set
        {
            m_result = value;
        }
    }
};
