/*
 * Shows a race-ended popup with a spinning loading circle; both buttons remove their handlers and
 * close the attached Screen.
 */
using UnityEngine;

public class RaceEndedPopupScript : MonoBehaviour
{
	public GameObject loadingCircle;
	MelriRia.Screen screen;
	public tk2dUIItem m_CloseButton;
	public tk2dUIItem m_OkButton;

	void Awake()
	{
		m_CloseButton.OnClick += onCloseButtonClick;
		m_OkButton.OnClick += onCloseButtonClick;
	}

	// Use this for initialization
	void Start () 
	{
		screen = this.GetComponent<MelriRia.Screen>();

		GoTweenConfig loading_circle_rotation_config = new GoTweenConfig();
		RotationTweenProperty target_property = new RotationTweenProperty(new Vector3(0, 0, 360), true, true);
		loading_circle_rotation_config.loopType = GoLoopType.RestartFromBeginning;
		// The circle turns 360 degrees about z every 1.5 seconds, restarting each turn; -1
		// iterations makes it repeat without end.
		loading_circle_rotation_config.setIterations(-1);
		loading_circle_rotation_config.addTweenProperty(target_property);
		GoTween load_circle_rotation_tween = new GoTween(loadingCircle.transform, 1.5f, loading_circle_rotation_config, (tween) => {});
		Go.addTween(load_circle_rotation_tween);
	}

	void onCloseButtonClick()
	{
		m_CloseButton.OnClick -= onCloseButtonClick;
		m_OkButton.OnClick -= onCloseButtonClick;
		screen.Close();
	}

	void OnDestroy()
	{
		// Ends the endless rotation tween together with the popup.
		Go.killAllTweensWithTarget(loadingCircle.transform);
	}
}
