// Stand-in of the PDUnity particle effect component: holds its playing state; emits nothing.
using UnityEngine;

namespace SeventyOneSquared
{
    public class PDUnity : MonoBehaviour
    {
        internal bool playing;

        public void Play() { playing = true; }

        public void Stop() { playing = false; }

        /// <summary>Clears the effect's particles and starts it again.</summary>
        public void reset() { playing = true; }
    }
}
