/*
 * Contract for applying a timeline to a skeleton between two times, gathering events and weighting
 * by alpha.
 */
namespace Spine
{
	public interface Timeline
	{
		void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
