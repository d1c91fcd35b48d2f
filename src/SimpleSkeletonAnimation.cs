/*
 * Inspector attributes that mark fields for Spine skins, animations and atlas regions. As
 * PropertyAttribute subclasses they only tag fields, and a property drawer has to read them. The
 * skin and animation attributes each store a startsWith string and a dataField string, both empty
 * unless passed in.
 */
using Spine;
using UnityEngine;

public class SpineSkin : PropertyAttribute
{
	public string startsWith = string.Empty;
	public string dataField = string.Empty;
	
	public SpineSkin(string startsWith="", string dataField="")
	{
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}

public class SpineAnimation : PropertyAttribute
{
	public string startsWith = string.Empty;
	public string dataField = string.Empty;
	
	public SpineAnimation(string startsWith="", string dataField="")
	{
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}

public class SpineAtlasRegion : PropertyAttribute
{
}
