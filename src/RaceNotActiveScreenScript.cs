/*
 * Shows a race-not-active popup whose close and OK buttons both remove their handlers and close
 * the attached Screen.
 */
using UnityEngine;

public class RaceNotActiveScreenScript : MonoBehaviour
{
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
	}

	void onCloseButtonClick()
	{
		m_CloseButton.OnClick -= onCloseButtonClick;
		m_OkButton.OnClick -= onCloseButtonClick;
		screen.Close();
	}
}
