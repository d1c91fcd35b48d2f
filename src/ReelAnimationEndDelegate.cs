/*
 * Callback signature that takes the index of the reel whose animation ended.
 */
using UnityEngine;

public delegate void reelAnimationEndDelegate(int reelIndex);
