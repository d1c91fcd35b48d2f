/*
 * Keyframed rotation for one bone, stored as time and angle pairs. Apply finds the keyframes
 * around the given time and eases between them with the base curve. It then turns the bone toward
 * the setup rotation plus the keyed angle by alpha, wrapping each difference into the range from
 * -180 to 180.
 */
namespace Spine {
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2, FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames; // time, angle, ...

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// There are two floats per keyframe, time then angle: 3 frames give 6 entries.
			frames = new float[frameCount << 1];
		}

		
		
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/** Sets the time and angle of the specified keyframe. */

		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_VALUE] = angle;
		}
		
		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Before the first keyframe, the bone is left untouched.
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			// frames.Length - 2 is the last keyframe's time, and PREV_FRAME_TIME + FRAME_VALUE
			// (-1) reaches its angle.
			if (time >= frames[frames.Length - FRAME_VALUE * 2]) {
				// Time is after last frame.
				float amount = bone.data.rotation + frames[frames.Length + RotateTimeline.PREV_FRAME_TIME + FRAME_VALUE] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frame = Animation.binarySearch(frames, time, FRAME_VALUE * 2);
			float prevRotation = frames[frame + RotateTimeline.PREV_FRAME_TIME + FRAME_VALUE];
			float frameTime = frames[frame];
			// frame - 2 holds the previous time. With a previous time of 1, a frame time of 2 and
			// time 1.25, percent = 1 - (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frame + RotateTimeline.PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			float amount1 = frames[frame + FRAME_VALUE] - prevRotation;
			// Wrapping takes the short way round: going from 170 to -170 gives -340, which wraps
			// to 20.
			while (amount1 > 180)
				amount1 -= 360;
			while (amount1 < -180)
				amount1 += 360;
			// The target is the setup rotation plus the eased key angle; only alpha of the
			// remaining turn is applied, so alpha 1 reaches the target.
			amount1 = bone.data.rotation + (prevRotation + amount1 * percent) - bone.rotation;
			while (amount1 > 180)
				amount1 -= 360;
			while (amount1 < -180)
				amount1 += 360;
			bone.rotation += amount1 * alpha;
		}
	}
}
