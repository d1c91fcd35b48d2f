/*
 * Reference-counted game pause keyed by a caller ID string. The first distinct caller to pause
 * sets Time.timeScale to 0 and raises OnPause, and the game resumes only when every pausing caller
 * has unpaused. A repeat Pause from the same ID, or an UnPause from an ID that isn't pausing,
 * changes nothing. The single eagerly created instance is reached through sharedManager().
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class PauseManager
{
	public const string PAUSE_CALLER_UNIRATE = "unirate";

	private static PauseManager instance = new PauseManager();

	public const string PAUSE_CALLER_ONEXIT = "exit";

	public const string PAUSE_CALLER_CB = "chartboost";

	public const string PAUSE_CALLER_FB = "FacebookManager";

	public event Action OnPause;

	public event Action OnUnPause;

	public bool isPaused { get; private set; }

	/// <summary>
	/// Tracks the number of IDs in pausingObjects: "chartboost" plus "exit" gives 2, and only a
	/// second UnPause brings it to 0.
	/// </summary>
	private int pauseCount = 0;

	private List<string> pausingObjects = new List<string>();

	public static PauseManager sharedManager()
	{
		return instance;
	}

	public void Pause(string pauserID)
	{
		lock (this)
		{
			if (!pausingObjects.Contains(pauserID))
			{
				pausingObjects.Add(pauserID);
				pauseCount++;
				if (0 < pauseCount && !isPaused)
				{
					LogManager.sharedManager.Log(pauserID + " has paused the game.");
					// isPaused is set after OnPause runs, so handlers still see it as false.
					Time.timeScale = 0;
					if (OnPause != null)
					{
						OnPause();
					}
					isPaused = true;
				}
			}
		}
	}

	public void UnPause(string pauserID)
	{
		lock (this)
		{
			if (pausingObjects.Contains(pauserID))
			{
				pausingObjects.Remove(pauserID);
				pauseCount--;
				if (pauseCount <= 0 && isPaused)
				{
					// Clamped so the next Pause starts counting from zero.
					pauseCount = 0;
					LogManager.sharedManager.Log(pauserID + " has unpaused the game.");
					Time.timeScale = 1;
					if (OnUnPause != null)
					{
						OnUnPause();
					}
					isPaused = false;
				}
			}
		}
	}
}
