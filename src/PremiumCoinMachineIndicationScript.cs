/*
 * Closes the attached Screen when OK is clicked, removing the click handler first so later clicks
 * no longer reach it.
 */
using MelriRia;
using UnityEngine;

public class PremiumCoinMachineIndicationScript : MonoBehaviour
{
	private MelriRia.Screen screen;

	public tk2dUIItem m_OkButton;

	public PremiumCoinMachineIndicationScript() { }

	private void Awake()
	{
		m_OkButton.OnClick += onCloseButtonClick;
	}

	private void Start()
	{
		screen = GetComponent<MelriRia.Screen>();
	}
	
	private void onCloseButtonClick()
	{
		m_OkButton.OnClick -= onCloseButtonClick;
		screen.Close();
	}
}
