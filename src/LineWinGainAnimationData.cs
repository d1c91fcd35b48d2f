using UnityEngine;

/// <summary>
/// Data that mainly Controls how to animate;
/// </summary>
public class LineWinGainAnimationData : MonoBehaviour
{

    /// <summary>
    /// Seconds to wait before a line-win amount appears, read from the prefab.
    /// </summary>
    public float DelayBeforeDisplayingLineWin;

}
