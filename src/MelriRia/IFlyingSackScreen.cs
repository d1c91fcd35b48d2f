/*
 * Coin sack screen: set its win and bet and the target position, then start it; a close action
 * receives a long and a bool.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public interface IFlyingSackScreen
    {
        void setOnClosedAction(Action<long, bool> action);
        void setInitialCoinAmount(long winAmount, long totalBet);
        void informAboutCoinTargetPosition(Vector3 targetPosition);
        void StartMoving();
    }
}
