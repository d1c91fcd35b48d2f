/*
 * Declares an empty class whose constructor, Start and Update do nothing.
 */
using UnityEngine;

public class LineSystem 
{	
	public LineSystem() 
	{
		
	}	
	
	void Start () {
		    
	}
	
	void Update () 
	{   
		
	}
	
}
