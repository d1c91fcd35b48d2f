// Stand-in of spine-unity's components (SkeletonRenderer, SkeletonAnimation, SkeletonUtilityBone): state holders, no rendering.
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour { }

public class SkeletonAnimation : SkeletonRenderer
{
    public bool loop;
    public Spine.AnimationState state = new Spine.AnimationState();

    /// <summary>Track 0's animation; setting it starts that animation with the current loop flag.</summary>
    public string AnimationName
    {
        get { TrackEntry e = state.GetCurrent(0); return e == null ? null : e.animationName; }
        set { state.SetAnimation(0, value, loop); }
    }
}

/// <summary>Ties a GameObject to a named bone of the skeleton.</summary>
public class SkeletonUtilityBone : MonoBehaviour
{
    public string boneName;
}
