/*
 * Shows a paged grid of slot machines, one button per machine name, with page indicator dots,
 * button and swipe paging and a close button. Setup clones the template button for each further
 * machine and places the clones in two rows. Eight machines, or four columns, fill one page. The
 * next and previous handlers tween the container sideways by one page width and keep the indicator
 * sprites in step with m_CurrentPage.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
public class FreeSpinsMachineSelection : MonoBehaviour {

	private StageOpener stageOpener;
	[SerializeField]
	private VegasSlotsMachineButton machineButton;
	[SerializeField]
	private GameObject m_Container;
	[SerializeField]
	private float m_XDistance = 100;
	[SerializeField]
	private float m_YDistance = 150;
	[SerializeField]
	private tk2dUIItem m_NextPage;
	[SerializeField]
	private tk2dUIItem m_PrevPage;
	private bool m_IsAnimated = false;
	[SerializeField]
	private tk2dUIItem m_CloseButton;
	[SerializeField]
	private GoEaseType m_AnimationEaseType;
	[SerializeField]
	private tk2dSwipe m_tk2dSwipe;
	[SerializeField]
	private tk2dSprite indicationSprite;
	[SerializeField]
	private float m_IndicationOffset = 25;
	[SerializeField]
	private float m_ScrollAnimationDuration = 0.7f;
	/// <summary>
	/// Holds one dot per page. Slot 0 is always the template indicationSprite from the scene.
	/// </summary>
	private tk2dSprite[] indicationSpriteArray;
	private GoTween m_Animation;
	private int numberOfPages;
	private int m_CurrentPage = 0;
	private string INDICATOR_ON = "indicator_on";
	private string INDICATOR_OFF = "indicator_off";
	/// <summary>
	/// Stored as a float so the division in Setup is not truncated before rounding up.
	/// </summary>
	private float NUMBER_OF_MACHINES_IN_PAGE = 8;
	private List<VegasSlotsMachineButton> m_MachineButtonsList;
	private System.Action m_OnCloseAction;

	private Screen m_Screen;

	/// <summary>
	/// Swiping left goes to the previous page and swiping right goes to the next page.
	/// </summary>
	void Awake(){
		m_Screen = this.GetComponent<Screen> ();
		m_CloseButton.OnClick += onClose;
		m_NextPage.OnClick += onNextPage;
		m_PrevPage.OnClick += onPrevPage;
		m_tk2dSwipe.OnSwipeLeft += onPrevPage;
		m_tk2dSwipe.OnSwipeRight += onNextPage;
	}

	/// <summary>
	/// machinesList must contain at least one name, because entry 0 is written into the template
	/// button without a check.
	/// </summary>
	public void Setup(List<string> machinesList, System.Action onCloseAction)
	{
		m_OnCloseAction = onCloseAction;
		// Rounds up, so for example 17 machines divided by 8 gives 2.125, which becomes 3 pages.
		numberOfPages = Mathf.CeilToInt(machinesList.Count / NUMBER_OF_MACHINES_IN_PAGE);
		m_MachineButtonsList = new List<VegasSlotsMachineButton>();

		machineButton.machineName = machinesList[0];
		tk2dSprite machineSprite = machineButton.GetComponentInChildren<tk2dSprite> ();
		machineSprite.SetSprite(machinesList[0]);
		m_MachineButtonsList.Add(machineButton);

		indicationSpriteArray = new tk2dSprite[numberOfPages];
		indicationSpriteArray [0] = indicationSprite;

		// With only one machine, no extra buttons or indicators are created, so only the
		// template button is shown.
		if (machinesList.Count > 1) {
			for (int i = 1; i < machinesList.Count; i++) {
				GameObject machineToAdd = GameObject.Instantiate (machineButton.gameObject) as GameObject;
				VegasSlotsMachineButton createdMachineButton = machineToAdd.GetComponent<VegasSlotsMachineButton> ();
				createdMachineButton.machineName = machinesList [i];
				machineSprite = createdMachineButton.GetComponentInChildren<tk2dSprite> ();
				machineSprite.SetSprite (machinesList [i]);

				m_MachineButtonsList.Add (createdMachineButton);

				createdMachineButton.transform.SetParent (m_Container.transform, false);

				// Even indices go in the top row and odd ones in the row below. i / 2 gives the
				// column, so i = 5 is placed at column 2 in the lower row, offset by (2 *
				// m_XDistance, -m_YDistance).
				int magicNumber = i % 2;
				int division = i / 2;

				createdMachineButton.transform.position += new Vector3 (division * m_XDistance, -m_YDistance * magicNumber, 0);
			}

			bool isNumberOfPagesOdd = (numberOfPages % 2) == 1;

			for (int i = 0; i < indicationSpriteArray.Length; i++)
			{
				if (i > 0) {
					GameObject indication = GameObject.Instantiate(indicationSprite.gameObject) as GameObject;
					indicationSpriteArray[i] = indication.GetComponent<tk2dSprite> ();
					indicationSpriteArray[i].transform.SetParent(indicationSprite.transform.parent, false);
				}

				// Centres the dots using integer division. With 3 pages, numberOfPages / 2 is 1,
				// so the dots sit at -25, 0 and 25 with the default offset.
				indicationSpriteArray[i].transform.localPosition = new Vector3((i - (numberOfPages / 2)) * m_IndicationOffset, indicationSpriteArray[i].transform.localPosition.y, indicationSpriteArray[i].transform.localPosition.z);
			}

		}

		adjustIndications ();
	}

	public List<VegasSlotsMachineButton> getMachineButtonsList()
	{
		return m_MachineButtonsList;
	}

	/// <summary>
	/// Turns on the dot whose index equals m_CurrentPage and turns off every other dot.
	/// </summary>
	void adjustIndications()
	{
		for (int i = 0; i < indicationSpriteArray.Length; i++)
		{
			if (m_CurrentPage == i)
			{
				indicationSpriteArray[i].SetSprite(INDICATOR_ON);
			}
			else
			{
				indicationSpriteArray[i].SetSprite(INDICATOR_OFF);
			}
		}
	}

	void onClose(){
		m_Screen.Close (m_OnCloseAction);
	}

	/// <summary>
	/// One page is four columns, so the container moves by 4 * m_XDistance. Nothing happens on the
	/// last page.
	/// </summary>
	void onNextPage()
	{
		if (m_CurrentPage + 1 < numberOfPages) {
			// A tween still running is jumped to its end first, so the new target is measured from
			// a page boundary rather than from a point partway through the scroll.
			if(m_IsAnimated && m_Animation != null)
			{
				m_Animation.complete(); // set the tween to its final state
			}
			m_IsAnimated = true;
			m_CurrentPage += 1;
			Vector3 newPosition = (Vector3)m_Container.transform.position - new Vector3 (m_XDistance * 4, 0, 0);
			m_Animation = m_Container.transform.positionTo (m_ScrollAnimationDuration, newPosition);
			m_Animation.easeType = m_AnimationEaseType;
			// Clears the running flag only when this tween finishes.
			m_Animation.setOnCompleteHandler(t => {
				m_IsAnimated = false;
			});
			Go.addTween(m_Animation);

			adjustIndications();
		}
	}

	/// <summary>
	/// Mirrors onNextPage, moving the container right by one page. Nothing happens on the first
	/// page.
	/// </summary>
	void onPrevPage()
	{
		if (m_CurrentPage - 1 >= 0) {
			if(m_IsAnimated && m_Animation != null)
			{
				m_Animation.complete(); // set the tween to its final state
			}
			m_IsAnimated = true;
			m_CurrentPage -= 1;
			Vector3 newPosition = (Vector3)m_Container.transform.position + new Vector3 (m_XDistance * 4, 0, 0);
			m_Animation = m_Container.transform.positionTo (m_ScrollAnimationDuration, newPosition);
			m_Animation.easeType = m_AnimationEaseType;
			m_Animation.setOnCompleteHandler(t => {
				m_IsAnimated = false;
			});
			Go.addTween(m_Animation);

			adjustIndications();
		}
	}
}
}
