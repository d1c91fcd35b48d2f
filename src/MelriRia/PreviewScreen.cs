/*
 * Loads, instantiates and parents the preview screen prefab, then passes all setup data to the
 * create method of whichever AbstractPreviewScreen subclass the prefab carries. The progressive
 * jackpot button list prefab is loaded first, under the machine's tag, only when the machine has
 * progressive jackpots; otherwise null is passed.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public abstract class AbstractPreviewScreen : MonoBehaviour
	{
		 public const string PREFAB_NAME = "PreviewScreen";
		 public const string PROG_JACKPOT_ADDITIONAL = "PreviewScreenProgressiveJackpotButtonList";
		 abstract public void create(
			GameObject context,
			string requestTag,
			Player player,
			Action onSelectedBet,
			GameObject machine_preview_prefab,
			GameObject prog_jackpot_addition,
			MachineSettings machine_settings,
			Action onClose);

		public static AbstractPreviewScreen Create(
			GameObject context,
			string requestTag,
			Player player,
			Action onSelectedBet,
			GameObject machine_preview_prefab,
			MachineSettings machine_settings,
			Action onClose)
		{
			GameObject prog_jackpot_addition = null;

            if (machine_settings.data.jackpotConfiguration.hasProgressiveJackpots)
            {
                prog_jackpot_addition = ResourceManager
					.sharedManager
					.LoadPrefab(PROG_JACKPOT_ADDITIONAL, machine_settings.MACHINE_TAG);
            }

			GameObject preview_screen = ResourceManager
				.sharedManager
				.LoadPrefab(PREFAB_NAME, requestTag);
			GameObject preview_screen_instance = (GameObject)
				GameObject.Instantiate(preview_screen);
			AbstractPreviewScreen preview_screen_script = preview_screen_instance
				.GetComponent<AbstractPreviewScreen>();
			// Parenting happens before create, so the subclass is set up while already under
			// context.
			preview_screen_script.transform.parent = context.transform;

			preview_screen_script.create(
				context,
				requestTag,
				player,
				onSelectedBet,
				machine_preview_prefab,
				prog_jackpot_addition,
				machine_settings,
				onClose);

			return preview_screen_script;
		}
	}

	/// <summary>
	/// Carries only a completion callback; nothing here invokes it.
	/// </summary>
	public class AbstractXOfAKindScreen: MonoBehaviour
	{
		public Action onComplete;
	}
}
