using UnityEngine;


/// <summary>
/// This script is used to control the fading animation of the vines in the collect bonus screen
/// </summary>
public class CollectBonusVineAnimationControl : MonoBehaviour {

	//Fields and properties ~~~~~~~~~~~~~~~~~~~~~~~~~~~~
	#region [Fields and properties]
	/// <summary>
	/// Renderer of this game object
	/// </summary>
	private Renderer m_Renderer;
	/// <summary>
	/// constant for getting the _FadeOut parameter of the vine shader
	/// </summary>
	private const string _FadeOut = "_FadeOut";
	/// <summary>
	/// This is how fast the vine will move between full to zero alpha, you change it from the editor
	/// </summary>
	public float speedMult = 1.0f;
	/// <summary>
	/// This is how much time and iteration will pass until the vine is back to full alpha
	/// </summary>
	public float animationTime = 6.0f;

	#endregion

	// Use this for initialization
	void Start () {
		//we get the renderer of this game object
		m_Renderer = GetComponent<Renderer>();
	}

	// Update is called once per frame
	void Update () {
        // Produces a triangle wave from animationTime down to 0 and back again: with time 6
        // seconds, speed 1 and animationTime 6 the phase is 0, giving 6; at 3 seconds it gives 0.
        m_Renderer.material.SetFloat(_FadeOut, Mathf.Abs((Time.time * speedMult) % animationTime * 2 - animationTime));			
	}
}
