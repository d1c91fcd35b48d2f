/*
 * Switches line GameObjects on by index. A caller stores a list of LineDisplayInfo, displayLines
 * activates the object for each entry's number, and hideLines deactivates every object in
 * lineObjects. If no list has been set, displayLines does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineDisplayInfo
{
	public int lineNumber { get; private set; }
	public LineDisplayInfo (int lineNumber) 
	{
		this.lineNumber = lineNumber;
	}
}


public class LineDisplayer : MonoBehaviour {

	public GameObject[] lineObjects;

	public List<LineDisplayInfo> linesToDisplay{ get; private set; }
	public void setLinesToDisplay(List<LineDisplayInfo> linesToDisplay)
	{
		this.linesToDisplay = linesToDisplay;
	}
	public void displayLines()
	{
		if (linesToDisplay != null)
		{
			foreach (LineDisplayInfo lineToDisplay in linesToDisplay)
			{
				displayLine(lineToDisplay.lineNumber);
			}
		}
	}

	void displayLine(int lineNumber)
	{
		if (lineNumber < 0 || lineNumber > lineObjects.Length-1)
		{
			Debug.Log("cannot display line:"+ lineNumber + " does not exist");
			lineNumber = Random.Range(0,2);
		}
		
		lineObjects[lineNumber].SetActive(true);
	}

	public void hideLines()
	{
		foreach (GameObject go in lineObjects)
		{
			go.SetActive(false);
		}
	}

}
