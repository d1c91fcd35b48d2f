/*
 * Pulls a 2D body toward a center object on each physics step by adding to its velocity. Start
 * only logs missing references and turns on continuous collision detection.
 */
using UnityEngine;

public class SphereWorldGameObject : MonoBehaviour 
{
    public GameObject ObjectCenterOfGravity;

	public Rigidbody2D ObjectBody;

    public bool LookAtCenterOfGravity = false;
	
	public float GravityMultiplier = 1;
	float GravityConstant = 9.8f;
	
	protected virtual void Start () 
	{
		if(ObjectCenterOfGravity == null)
		{
			Debug.LogError("Object center of gravity is null. ");
		}
		
		if(ObjectBody == null)
		{
			Debug.LogError("Object body is null. ");
			
		}
		else{	
			ObjectBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		}
	}
	
	Vector2 ObjectCenterOfGravityPosition;
	Vector2 ObjectPosition;
	
    public void FixedUpdate()
    {	
		ObjectCenterOfGravityPosition = new Vector2(ObjectCenterOfGravity.transform.position.x, ObjectCenterOfGravity.transform.position.y);
		ObjectPosition = new Vector2(this.transform.position.x, this.transform.position.y);
		
		// Adds a unit vector toward the center, scaled by 9.8, the mass and the multiplier. For
		// example, mass 1 and multiplier 1 add 9.8 toward the center on every fixed step, whatever
		// the step length.
		ObjectBody.velocity += GravityConstant * (ObjectCenterOfGravityPosition - ObjectPosition).normalized * ObjectBody.mass * GravityMultiplier;

        if (LookAtCenterOfGravity)
        {
			float angleY = this.transform.eulerAngles.y;
			this.transform.LookAt(ObjectCenterOfGravity.transform.position);
			this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, this.transform.eulerAngles.z);	
        }
    }
}
