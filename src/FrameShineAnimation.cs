using UnityEngine;


/// <summary>
/// This scripts controls the light that moves across the frames shown in the collect bonus screen
/// </summary>
public class FrameShineAnimation : MonoBehaviour {

	//Fields and properties ~~~~~~~~~~~~~~~~~~~~~~~~~~~~
	#region [Fields and properties]
	/// <summary>
	/// Renderer of this object
	/// </summary>
	private Renderer m_Renderer;
	/// <summary>
	/// constant for change the mode of the rendertexture to the _FXLayer1
	/// </summary>
	private const string FxLayer = "_FXLayer1";
	/// <summary>
	/// hold the values of the vector for the animation declared in properties (new field for private use)
	/// </summary>
	private Vector2 vector;
	/// <summary>
	/// A new field of the new vector used, In order for the animation to move the light
	/// </summary>
	public Vector2 VectorProp {
		get {
			return vector;
		}
		set {
			//we set the new field
			vector = value;
			//we set the texture offset with the new field
			m_Renderer.material.SetTextureOffset (FxLayer, VectorProp);
		}
	}

	//the next two are used to determine the starting and ending position of the animation
	Vector2 target = new Vector2 (-1, -1);
	/// <summary>
	/// The shine tweens the texture offset from (0,0) to (-1,-1), sliding it across by one full
	/// texture width and height.
	/// </summary>
	Vector2 startPos = new Vector2 (0, 0);
	//for the delay of the animation
	private float DELAY = 5f;

	#endregion

	// Use this for initialization
	void Start () {
		//we get the renderer of this gameobject
		m_Renderer = GetComponent<Renderer> ();
		//we set up the start position of the light to move
		VectorProp = startPos;
		//we run the animation
		animateShine ();
	}

	void FixedUpdate () {
	}

	/// <summary>
	/// This method changes the vector used by the shader of this object, creating the illusion that a light is moving in the managing frame.
	/// </summary>
	private void animateShine() {
		//we create a new tween config
		GoTweenConfig config = new GoTweenConfig();
		//setting up the delay
		config.delay = DELAY;
		//setting the ease of the tween
		config.setEaseType(GoEaseType.Linear);
		//we create a new tweenproperty controling the vector
		Vector2TweenProperty moveShineAcrossFrames = new Vector2TweenProperty("VectorProp", target);
		//we add the config to the temporary tweenproperty
		config.addTweenProperty(moveShineAcrossFrames);

		//we create a new tween controling this object
		GoTween tween = new GoTween(this, 3f, config, (tweenStart) => {
			//we reset the position to start position in case we have to loop through this animation again
			VectorProp = startPos;
			//and we loop through the animation accordingly
			animateShine();
		});
		//lastely we add the tween to be handled
		Go.addTween (tween);
	}

	/// <summary>
	/// Kills the tween chain so it does not keep setting the material on a destroyed object.
	/// </summary>
	void OnDestroy() {
		Go.killAllTweensWithTarget (this);
	}
}
