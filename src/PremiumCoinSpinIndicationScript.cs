/*
 * A dialog that asks whether to play a premium spin. OK reports true and Cancel reports false
 * through onPremiumSpinApprovalClick, then the Screen closes. Both handlers are removed first, so
 * the answer is sent at most once per dialog.
 */
using System;
using MelriRia;
using UnityEngine;

public class PremiumCoinSpinIndicationScript : MonoBehaviour
{
	private MelriRia.Screen screen;

	public tk2dUIItem m_OkButton;
	public tk2dUIItem m_CancelButton;

	/// <summary>
	/// Optional; when no listener is set, the dialog just closes.
	/// </summary>
	public Action<bool> onPremiumSpinApprovalClick;

	public PremiumCoinSpinIndicationScript() { }

	private void Awake()
	{
		m_OkButton.OnClick += onApproveButtonClick;
		m_CancelButton.OnClick += onCancelClick;
	}

	private void Start()
	{
		screen = GetComponent<MelriRia.Screen>();
	}
	
	private void onApproveButtonClick()
	{
		closeScreenWithAnswer(true);
	}

	private void onCancelClick()
	{
		closeScreenWithAnswer(false);
	}

	private void closeScreenWithAnswer(bool shouldSpin)
	{
		m_OkButton.OnClick -= onApproveButtonClick;
		m_CancelButton.OnClick -= onCancelClick;

		if (onPremiumSpinApprovalClick != null)
		{
			onPremiumSpinApprovalClick(shouldSpin);
		}

		screen.Close();
	}
}
