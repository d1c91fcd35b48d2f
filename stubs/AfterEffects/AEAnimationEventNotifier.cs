// Stand-in of the After Effects importer's AEAnimationEventNotifier: runs actions registered for a frame when the
// AfterEffectAnimation on the same GameObject enters that frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AEAnimationEventNotifier : MonoBehaviour
{
    readonly Dictionary<int, Action> actions = new Dictionary<int, Action>();

    public void RegisterActionWithFrame(int frame, Action action)
    {
        Action existing;
        actions[frame] = actions.TryGetValue(frame, out existing) ? existing + action : action;
    }

    internal void FrameEntered(int frame)
    {
        Action action;
        if (actions.TryGetValue(frame, out action) && action != null) action();
    }
}
