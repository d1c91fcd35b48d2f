/*
 * Lists asset names a stage needs: required prefabs, sounds, text assets and scenes, plus extra
 * prefabs and sounds.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public interface IStageSettings
	{
		List<string> requiredPrefabs { get; }
		
		List<string> requiredSounds { get; }
		
		List<string> requiredTextAssets { get; }	
		
		List<string> extraPrefabs { get; }
		
		List<string> extraSounds { get; }

		List<string> requiredScenes{ get; }
	}
}
