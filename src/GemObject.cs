/*
 * Drives one moving gem. StartTween draws a random record from the shared factory, shows its
 * sprite and chains three relative tweens through the given points. OnDestroy raises the
 * gemDestoryed callback and stops every tween on the transform. GetGemInfo returns null until the
 * record has been filled.
 */
using System;
using UnityEngine;


public class GemObject : MonoBehaviour {
	protected GemInfo gem;
	public Action gemDestoryed;
	private GoTween gemTween;
    public bool IsDragged { get; set; }
	
	void Start () {
		this.IsDragged = false;
	}

	void Update ()
	{
	}

	public void StartTween(Vector3 pointA , Vector3 pointB ,  Vector3 pointC){
		gem = GamFactory.instance().InitGem();
		var spriteInstance = gameObject.GetComponent<tk2dSprite>();
		spriteInstance.SetSprite(gem.SpriteName);
		// calculate start point
		gameObject.transform.position = new Vector3( gameObject.transform.position.x , gameObject.transform.position.y + spriteInstance.GetBounds().extents.y , gameObject.transform.position.z );

		// start path
		this.gemTween = Go.to( gameObject.transform,2,new GoTweenConfig().position(new Vector3(pointA.x-gameObject.transform.position.x,0,0) , true ));
		// Each leg's offset is computed inside the previous leg's completion handler, so it starts
		// from where the gem actually stopped. For example, a gem at x 0 heading to pointA.x 300
		// moves +300 over 2 s, then takes 1 s to reach pointB and 2 s to reach pointC.x.
		this.gemTween.setOnCompleteHandler( (tween) => {
			Transform transform = (tween as GoTween).target as Transform;
			GoTween tween2 = Go.to(transform , 1 ,new GoTweenConfig().position(new Vector3(pointB.x-gameObject.transform.position.x,pointB.y-gameObject.transform.position.y,0 ) , true ));
			tween2.setOnCompleteHandler( (tween3) =>{
				GoTween tween4 = Go.to(transform , 2 ,new GoTweenConfig().position(new Vector3(pointC.x-gameObject.transform.position.x,0,0) , true ));
			});
		});
	}

	public GemInfo GetGemInfo(){
		return gem;
	}
	
	void OnTriggerEnter2D( Collider2D other ) {
		
	}

	void OnDestroy()
	{
		if (this.gemDestoryed != null) {
			this.gemDestoryed();
		}
		if( this.gemTween != null )
			Go.killAllTweensWithTarget(gameObject.transform);
	}

}
