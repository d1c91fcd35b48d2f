// Stand-in of Unity's animation types (Animator, Animation, AnimationCurve, Keyframe): they hold parameters and state names; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state != null && (state == name || name.EndsWith("." + state));
    }

    // Has no controller: a layer is only in the state that Play last named, and triggers change no state.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer = 0) => states[layer] = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo(states.TryGetValue(layer, out var s) ? s : null);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
    }

    // Legacy Animation: the stand-in's clips have no length, so a played clip has already ended.
    public class Animation : Behaviour
    {
        public bool Play(string clipName) => true;
        public bool isPlaying => false;
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; private set; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;

        // Cubic Hermite between the neighbouring keys, clamped to the first and last key.
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                     + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
