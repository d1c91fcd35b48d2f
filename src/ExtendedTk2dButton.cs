/*
 * A tk2d UI item whose enabled state can also swap its child sprite between two named frames and
 * turn any label text under that sprite white or grey.
 */
using UnityEngine;
public class ExtendedTk2dButton : tk2dUIItem
{
	public string disabledSpriteName;
	public string enabledSpriteName;
	public void setEnabled(bool isEnabled, bool changeSprite)
	{
		this.enabled=isEnabled;
		tk2dSprite tk2dSprite = this.GetComponentInChildren<tk2dSprite>();
		// With no child sprite, only the component's enabled flag changes; the sprite and text
		// stay as they were.
		if (tk2dSprite)
		{
			if (changeSprite)
			{
				if (isEnabled)
				{
					tk2dSprite.SetSprite(tk2dSprite.GetSpriteIdByName(enabledSpriteName));
				}else
				{					
					tk2dSprite.SetSprite(tk2dSprite.GetSpriteIdByName(disabledSpriteName));
				}
			}

			tk2dTextMesh tk2dTextMesh = tk2dSprite.GetComponentInChildren<tk2dTextMesh>();
			if (tk2dTextMesh)
			{
				// This reads the flag just set from isEnabled, so the text colour follows it even
				// when changeSprite is false.
				if(this.enabled)
				{					
					tk2dTextMesh.color = Color.white;
				}else
				{
					tk2dTextMesh.color = Color.grey;
					
				}
			}
		}
	}
}
