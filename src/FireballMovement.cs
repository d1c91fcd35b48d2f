/*
 * Moves this object around four corners with GoKit tweens, in the order lower-left, upper-left,
 * upper-right, lower-right. Each leg is a separate tween, and its completion callback starts the
 * next leg, so the loop exists only as a chain of callbacks. The final leg counts down Repetitions
 * and starts another lap while the count is above zero. A woosh sound plays at the start of the
 * first three legs when PlaySound is true.
 */
using UnityEngine;
using MelriRia;

public class FireBallMovement : MonoBehaviour {

	private ParticleSystem m_System;
	
	private GameObject mainFireBall;
	private Vector3 m_Center;
	private Vector3 m_CurrentPosition;
	private Vector3 m_LowerLeftCorner;
	private Vector3 m_UpperLeftCorner;
	private Vector3 m_UpperRightCorner;
	private Vector3 m_LowerRightCorner;

	private float m_Radius;
	/// <summary>
	/// Duration of one leg's tween; startMoving divides it before the first leg.
	/// </summary>
	private float m_Speed;
	private int repetitions;
	bool playSound;

    /// <summary>
    /// Passed to ResourceManager.LoadSound with each woosh sound; it starts empty until
    /// setResourceRequestTag is called.
    /// </summary>
    string resourceRequestTag = string.Empty;

	public Vector3 LowerLeftCorner {
		get {
			return m_LowerLeftCorner;
		}
		set {
			m_LowerLeftCorner = value;
		}
	}

	public Vector3 LowerRightCorner {
		get {
			return m_LowerRightCorner;
		}
		set {
			m_LowerRightCorner = value;
		}
	}

	public Vector3 UpperRightCorner {
		get {
			return m_UpperRightCorner;
		}
		set {
			m_UpperRightCorner = value;
		}
	}

	public Vector3 UpperLeftCorner {
		get {
			return m_UpperLeftCorner;
		}
		set {
			m_UpperLeftCorner = value;
		}
	}

	public bool PlaySound {
		get {
			return playSound;
		}

		set {
			playSound = value;
		}
	}

	public float Speed {
		get {
			return m_Speed;
		}
		set {
			if(m_Speed <= 0){
				throw new System.ArgumentException("Speed cannot be negative");
			}
			m_Speed = value;
		}
	}
	
	public int Repetitions{
		get{
			return repetitions;
		}
		set{
			// This checks the new value. Awake sets the count to 1.
			if(value < 0)
				throw new System.ArgumentException("repetitions cannot be negative");
			
			repetitions = value;
		}
	}
    
    public void setResourceRequestTag(string resourceRequestTag) 
    {
        this.resourceRequestTag = resourceRequestTag;
    }

	/// <summary>
	/// Defaults: a 0.2 s duration, one lap and sound on. Setting a property earlier than this would
	/// be overwritten here.
	/// </summary>
	void Awake()
	{
		m_System = GetComponent<ParticleSystem>();
		m_Speed = 0.2f;
		repetitions = 1;
		playSound = true;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void moveUpLeft()
	{
		if(playSound)
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", resourceRequestTag));
        
		// The second setEaseType call replaces the first, so this leg runs with SineIn.
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		PositionTweenProperty tweenProperty = new PositionTweenProperty(m_UpperLeftCorner);
		tweenConfig.addTweenProperty(tweenProperty);
		tweenConfig.setEaseType(GoEaseType.SineIn);
		GoTween tween = new GoTween(this.transform,m_Speed, tweenConfig,delegate(AbstractGoTween currentTween) 
		{
			moveUpRight();
		});
		
		Go.addTween(tween);
	}
	
	void moveUpRight()
	{
		if(playSound)
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", resourceRequestTag));
        
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		PositionTweenProperty tweenProperty = new PositionTweenProperty(m_UpperRightCorner);
		tweenConfig.addTweenProperty(tweenProperty);
		tweenConfig.setEaseType(GoEaseType.SineIn);
		GoTween tween = new GoTween(this.transform,m_Speed, tweenConfig,delegate(AbstractGoTween currentTween) 
		                            {
			moveDownRight();
		});
		
		Go.addTween(tween);
	}
	
	void moveDownRight()
	{
		if(playSound)
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", resourceRequestTag));
        
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		PositionTweenProperty tweenProperty = new PositionTweenProperty(m_LowerRightCorner);
		tweenConfig.addTweenProperty(tweenProperty);
		tweenConfig.setEaseType(GoEaseType.SineIn);
		GoTween tween = new GoTween(this.transform,m_Speed, tweenConfig,delegate(AbstractGoTween currentTween) 
		                            {
			moveDownLeft();
		});
		
		Go.addTween(tween);
	}
	
	void moveDownLeft()
	{
		// No sound on this leg, unlike the other three.
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		PositionTweenProperty tweenProperty = new PositionTweenProperty(m_LowerLeftCorner);
		tweenConfig.addTweenProperty(tweenProperty);
		tweenConfig.setEaseType(GoEaseType.SineIn);
		GoTween tween = new GoTween(this.transform,m_Speed, tweenConfig,delegate(AbstractGoTween currentTween) 
		                            {
			// Decremented once per full lap. With Repetitions 2, the chain runs two laps and stops
			// here with the count at 0.
			repetitions--;
			if(repetitions >0){
				moveUpLeft();
			}
		});
		
		Go.addTween(tween);
	}

	/// <summary>
	/// Kills all GoKit tweens on this transform. Since each next leg is queued only from a
	/// completion callback, no further leg starts.
	/// </summary>
	public void Stop(){
		Go.killAllTweensWithTarget(transform);
	}
	/// <summary>
	/// Spreads the duration over all legs, so the whole run lasts the original m_Speed. For
	/// example, 0.2 with 2 repetitions gives 0.2/8 = 0.025 s for each of 8 legs. The object is then
	/// placed at the lower-left corner, where the first leg begins.
	/// </summary>
	public void startMoving()
	{
		//have to slow down the speed of the particle ball because we send it through the entire screen
		m_Speed = m_Speed/(4 *repetitions);
		m_System.transform.position = m_LowerLeftCorner;
		moveUpLeft();
	}
}
