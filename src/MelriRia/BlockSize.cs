using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// How many lobby grid blocks a machine button takes (1 for a small button).
	/// </summary>
	public class BlockSize : MonoBehaviour
	{
		public int blockSize = 1;
	}
}
