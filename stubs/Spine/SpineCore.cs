// Stand-in of the Spine runtime's core types: a skeleton of bones, keyframe timelines and the animation state queue.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A list whose backing array is exposed for direct indexing.</summary>
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
    }

    public class BoneData
    {
        /// <summary>Setup-pose rotation in degrees.</summary>
        public float rotation;
    }

    public class Bone
    {
        public BoneData data;
        /// <summary>Current rotation in degrees.</summary>
        public float rotation;
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
    }

    /// <summary>An event keyed in an animation.</summary>
    public class Event { }

    public class AtlasPage { }

    public class Animation
    {
        /// <summary>
        /// Searches keyframe records of <paramref name="step"/> values whose first value is the time;
        /// returns the value index of the first record after the first one whose time is later than
        /// <paramref name="target"/> (the last record when none is).
        /// </summary>
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 0, high = values.Length / step - 2;
            while (low <= high)
            {
                int mid = (low + high) >> 1;
                if (values[(mid + 1) * step] <= target) low = mid + 1;
                else high = mid - 1;
            }
            return (low + 1) * step;
        }
    }

    /// <summary>Base of timelines with one curve per pair of keyframes; all curves are linear here.</summary>
    public abstract class CurveTimeline : Timeline
    {
        protected CurveTimeline(int frameCount)
        {
            if (frameCount <= 0) throw new System.ArgumentException("frameCount must be > 0", "frameCount");
        }

        /// <summary>Maps the linear percent between two keyframes through the curve that follows keyframe frameIndex.</summary>
        public float GetCurvePercent(int frameIndex, float percent)
        {
            return percent < 0 ? 0 : (percent > 1 ? 1 : percent);
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
    }

    public class TrackEntry
    {
        public string animationName;
        public bool loop;
        public float delay;
    }

    /// <summary>Current and queued animations per track; holds them only (nothing is posed).</summary>
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop };
            current[trackIndex] = entry;
            queued.Remove(trackIndex);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop, delay = delay };
            if (!current.ContainsKey(trackIndex)) { current[trackIndex] = entry; return entry; }
            Queue<TrackEntry> q;
            if (!queued.TryGetValue(trackIndex, out q)) queued[trackIndex] = q = new Queue<TrackEntry>();
            q.Enqueue(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry e;
            return current.TryGetValue(trackIndex, out e) ? e : null;
        }
    }
}
