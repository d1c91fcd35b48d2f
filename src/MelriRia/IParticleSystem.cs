/*
 * Defines a minimal particle effect that can be played, stopped and asked whether it is playing.
 */
namespace MelriRia
{
	public interface IParticleSystem 
	{
		void Play();
		void Stop();
		bool isPlaying ();
	}
}
