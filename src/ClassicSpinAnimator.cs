/*
 * Keeps the reel system and a flag that marks a spin animation as running; animationEnd clears
 * that flag, resets the reel positions and then calls onAnimationEnd.
 */
using UnityEngine;
using System;

public partial class ClassicSpinAnimator : MonoBehaviour, MelriRia.ISpinAnimator
{

    MelriRia.ReelSystem reelSystem = null;
    private Vector3[] topSymbolsPosition = null;
    private GoTweenChain[] tweensForMovement = null;
    private AudioSource reelSpinSound = null;


    public ClassicSpinAnimator(MelriRia.ReelSystem reelSystem, MelriRia.MachineTableDimensions tableDimensions)
    {
        int colNumber = tableDimensions.numOfColumns;

        // One tween chain slot for each column.
        tweensForMovement = new GoTweenChain[colNumber];

        this.reelSystem = reelSystem;

        this.f_isAnimatingSpin = false;
    }

    public bool f_isAnimatingSpin
    {
        get; private set;
    }


    public System.Action onAnimationEnd { get; set; }

    public System.Action<Symbol> onSymbolStoppedOnReel
    {
        get;
        set;
    }


    void animationEnd()
    {
        this.f_isAnimatingSpin = false;

        reelSystem.ResetReelsPosition();

        // onAnimationEnd is called without a null check, so it has to be set before any spin ends.
        onAnimationEnd();
    }

    public void handleInitialresultSetData(MelriRia.ResultSet resultSet)
    {

    }
}
