/*
 * Default stage settings in which every asset list (prefabs, sounds, text assets, extras, scenes)
 * is null, so subclasses override only the lists they fill and readers must accept null for the
 * rest.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
	public abstract class AbstractStageSetting : MonoBehaviour, IStageSettings
	{
		public virtual List<string> requiredPrefabs
		{
			get
			{
				return null;
			}
		}

		public virtual List<string> requiredSounds
		{
			get
			{
				return null;
			}
		}

		public virtual List<string> requiredTextAssets
		{
			get
			{
				return null;
			}
		}

		public virtual List<string> extraPrefabs
		{
			get
			{
				return null;
			}
		}

		public virtual List<string> extraSounds
		{
			get
			{
				return null;
			}
		}

		public virtual List<string> requiredScenes
		{
			get
			{
				return null;
			}
		}
	}
}
