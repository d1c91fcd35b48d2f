using UnityEngine;

public class flyingSauce : GemObject {
	
	/* Generate new gem and start path*/
	void Start () {
		this.gem = GamFactory.instance().InitSpaceship();

		// Moves to an absolute X of minus the screen width in pixels, taking 8 seconds.
		Go.to( transform,8, new GoTweenConfig().position(new Vector3(-Screen.width,transform.position.y,transform.position.z),false) );
	}

}
