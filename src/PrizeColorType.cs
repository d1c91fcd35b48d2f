/*
 * Prize outcomes: a coin, a diamond or a losing result.
 */
using UnityEngine;

public enum PrizeColorType
{
	Coin,
	Diamond,
	Lose
}
