/*
 * Each frame, also in edit mode, moves this object to the left edge of the referenced text's first
 * line, shifted by the offsets.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TMPSpriteAnchor : MonoBehaviour 
{
	public TMPro.TextMeshPro tmpObject;
	
	public float xOffSet = -100;
	public float yOffSet = 0;
	
	private void PositionSprite()
	{
		if(tmpObject != null)
		{
			TMPro.TMP_TextInfo textInfo = tmpObject.GetTextInfo(tmpObject.text);
	
			// For example, a line length of 200 and an xOffSet of -100 put this object 200 units
			// left of the text's x.
			float halfWidthOfText = textInfo.lineInfo[0].length / 2f;
			
			Vector3 newPos = tmpObject.transform.localPosition;
	
			newPos.x += -(halfWidthOfText) + xOffSet;
			newPos.y += yOffSet;
	
			this.transform.localPosition = newPos;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		PositionSprite();
	}
}
