/*
 * Pushes a level number and the progress toward the next level into a progress bar and two text
 * labels, using LevelComponent.getLevelUpNeededScore for the current level as the threshold.
 */
using UnityEngine;

namespace MelriRia.GUI
{
	public class GUILevelComponent
	{
		public tk2dUIProgressBar scoreProgressBar;
		public ITextComponent levelLabel;
		public ITextComponent scoreLabel;

		public GUILevelComponent(tk2dUIProgressBar scoreProgressBar, ITextComponent levelLabel, ITextComponent scoreLabel)
		{
			this.scoreProgressBar = scoreProgressBar;
			this.levelLabel = levelLabel;
			this.scoreLabel = scoreLabel;
		}

		public void setScore(long score, int currentLevel)
		{
			scoreProgressBar.Value = (float)(score / LevelComponent.getLevelUpNeededScore(currentLevel));
			scoreProgressBar.useGUILayout = true;
			
			// Capped at 100, so a score past the threshold still reads 100%; scoreLabel is
			// optional and is skipped when null.
			int percentage = (int)Mathf.Min(100f, (float)(score / LevelComponent.getLevelUpNeededScore(currentLevel) * 100d));

			if (scoreLabel != null) {
				scoreLabel.text = percentage.ToString() + "%";
			}
		}
		
		public void setLevel(int level)
		{
			levelLabel.text = level.ToString();
		}
	}
}
