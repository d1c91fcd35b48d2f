/*
 * Competition win screen built from three strings. It exposes close, collect and
 * collect-with-share callbacks and the collect button's world position.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public interface ICompetitionWinScreen
    {
        void Create(string title, string info, string win_amount);
        Action OnClose {get;set;}
        Action OnCollect {get;set;}
        Action OnCollectShare { get; set; }
        Vector3 CollectButtonPosition { get; }
    }
}
