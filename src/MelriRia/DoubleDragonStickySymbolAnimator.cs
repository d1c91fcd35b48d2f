/*
 * Manages the sticky dragon wilds of a respin feature. After each spin's lines are shown,
 * OnAfterLinesDisplay spawns a dragon and a small frame for each symbol flagged to become sticky,
 * skipping column 0, and keeps them in m_PendingStickyWilds across spins. It then fires lightning
 * at the new dragons. On the last spin it hands the dragons to the first reel, runs the respin
 * animator's end sequence and shows the end screen with the accumulated win, waiting until that
 * screen closes. SetMachineSettings and setReelSystemForAnimation must be called before
 * OnAfterLinesDisplay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace MelriRia
{

/// <summary>
/// Pairs a spawned dragon and its frame with its grid cell. stickyRoutine later matches symbols to
/// dragons by row and column.
/// </summary>
public struct StickySymbolHolder
{
	public GameObject sticky_sprite;
	public GameObject frame_sprite;
	public int row;
	public int column;

	public StickySymbolHolder( GameObject sticky_sprite, GameObject frame_sprite, int row, int column ){
		this.row = row;
		this.column = column;
		this.sticky_sprite = sticky_sprite;
		this.frame_sprite = frame_sprite;
	}
}

public class DoubleDragonStickySymbolAnimator: MonoBehaviour, IStickySymbolAnimator
{
	[SerializeField] GameObject m_SmallFramePrefab;
	[SerializeField] GameObject m_LightninigShootPrefab;
	[SerializeField] GameObject m_MachineBackgroundObject;

	[Space(10)]
	[SerializeField] AudioClip m_LightninigShootSound;

	[Space(10)]
	[SerializeField] DoubleDragonRespinEndScreen m_RespinEndScreen;
	bool m_PendingExperienceEnd;
	long m_PendingWin;

	/// <summary>
	/// Dragons spawned on earlier spins and not yet handed over; the list is cleared only on the
	/// last spin.
	/// </summary>
	List<StickySymbolHolder> m_PendingStickyWilds = new List<StickySymbolHolder>(15);

	bool m_InRespin;

	MachineSettings m_MachineSettings;
	IRespinAnimator m_RespinAnimator;
	ReelSystem m_ReelSystem;


	void Awake(){

	}

	void Start()
	{
	}

	public void SetMachineSettings(MachineSettings machineSettings){
		m_MachineSettings = machineSettings;
	}

	public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win ){

		m_PendingExperienceEnd = win.resultData.lastSpin;
		m_PendingWin = win.resultData.accumulatedLineWin;

		List<GameObject> new_sticky_symbols = new List<GameObject>(15);

		foreach (var stickyData in win.getSymbolsSideExperienceData())
		{
			if ( stickyData.column == 0 ){
				continue;
			}

			if (stickyData.shouldBecomeSticky)
			{
				// Loads one of two prefabs, chosen by isBlueDragon, under the machine's tag.
				string dragon_type = isBlueDragon(stickyData) ? "DD_Item_01" : "DD_Item_02";
				var dragon_prefab = ResourceManager.sharedManager.LoadPrefab(dragon_type, m_MachineSettings.MACHINE_TAG);

				var new_sticky_wild = GameObject.Instantiate(dragon_prefab) as GameObject;
				var frame_sprite = GameObject.Instantiate(m_SmallFramePrefab) as GameObject;

				// The dragon goes at the symbol's position plus a z offset of 4.45 minus 0.01 per
				// column. For example, column 1 gives 4.44 and column 4 gives 4.41, so each column
				// has its own depth.
				new_sticky_wild.transform.position = stickyData.symbol.transform.position + new Vector3(0, 0, 4.45f - stickyData.column * 0.01f);
				new_sticky_wild.transform.parent = transform;
				frame_sprite.transform.parent = new_sticky_wild.transform;
				frame_sprite.transform.localPosition = new Vector3(0, 0, -0.05f);

				m_PendingStickyWilds.Add( new StickySymbolHolder( new_sticky_wild, frame_sprite, stickyData.row, stickyData.column ) );

				new_sticky_symbols.Add( new_sticky_wild );
			}
			
		}

		// Lightning fires only on spins that produced new dragons.
		if (new_sticky_symbols.Count > 0)
		{
			yield return StartCoroutine (shootLightninigRoutine(new_sticky_symbols));
		}

		// On the last spin each frame is destroyed and its dragon is given to reel 0, and then the
		// pending list is emptied.
		if( m_PendingExperienceEnd ){
			foreach(var sticky_wild in m_PendingStickyWilds ){
				GameObject.Destroy( sticky_wild.frame_sprite.gameObject );
				m_ReelSystem.reelsList[0].addReelObject( sticky_wild.sticky_sprite.gameObject );
			}

			m_PendingStickyWilds.Clear();


			// The respin animator is found once by scene object name and then cached for later
			// spins.
			if (m_RespinAnimator == null) {
				m_RespinAnimator = GameObject.Find ("RespinExperience(Clone)").GetComponent<IRespinAnimator>();
			}

			yield return StartCoroutine(m_RespinAnimator.runEndOfExperienceFromStickyExperience(null,null,null, 0, null ));

			// The end screen appears only for a positive win. The routine yields every frame until
			// the screen's close callback clears screen_open.
			if( m_PendingWin > 0 ){
				var respin_screen = Instantiate( m_RespinEndScreen );
				respin_screen.transform.parent = transform;

				bool screen_open = true;

				respin_screen.Create( m_PendingWin, () =>{screen_open = false;});

				while( screen_open ){
					yield return null;
				}
			}


		}
	}

	IEnumerator shootLightninigRoutine(List<GameObject> new_sticky_symbols){
		// Shakes the background for 2 s, up to 10 units in x and y, while the bolts fire.
		var shake = m_MachineBackgroundObject.transform.shake(2f, new Vector3(10f, 10f, 0f), GoShakeType.Position, 1, false );

		SoundManager.sharedManager().playEffect(m_LightninigShootSound, null);

		foreach (var sticky_symbol in new_sticky_symbols ) {
			var lightning_object = Instantiate( m_LightninigShootPrefab ) as GameObject;
			lightning_object.transform.SetParent(m_ReelSystem.reelsList[0].transform, false );
			lightning_object.transform.localPosition = DoubleDragonRespinAnimator.DRAGON_POSITION_ON_REEL;
			// Each bolt starts at the dragon position on reel 0 and is turned to face the target
			// sticky symbol. It is stretched along x by distance / 250 × 0.5, so a target 500
			// units away gives a scale of 1. Each bolt is destroyed after 0.5 s, which matches the
			// wait below.
			Vector3 distance_vec = sticky_symbol.transform.position - lightning_object.transform.position;
			float distance = distance_vec.magnitude;
			float rotation = Mathf.Atan2 (distance_vec.y, distance_vec.x) * Mathf.Rad2Deg;
			float scale_ratio = distance / 250f * 0.5f;
			lightning_object.transform.localRotation = Quaternion.Euler (0, 0, rotation);
			lightning_object.transform.localScale = new Vector3 (scale_ratio, 1, 1);
			Destroy (lightning_object, 0.5f);
		}
			
		yield return new WaitForSeconds (0.5f);
	}

	/// <summary>
	/// Gives each matching symbol, column 0 excepted, the animated symbol of the dragon in its
	/// cell. onCompletion runs before the first yield, so it fires during the StartCoroutine call.
	/// </summary>
	IEnumerator stickyRoutine(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
	{
		foreach ( var stickyData in symbolsSideExperienceData ){
			if ( stickyData.column == 0 ){
				continue;
			}
			foreach (var sticky_holder in m_PendingStickyWilds ) {
				if( sticky_holder.column == stickyData.column
					&& sticky_holder.row == stickyData.row ){
					stickyData.symbol.setAnimatedSymbol( sticky_holder.sticky_sprite.GetComponent<IAnimatedSymbol>() );
				}
			}
		}

		onCompletion();

		yield break;
	}

	/// <summary>
	/// Three symbol names choose the first dragon prefab; any other name chooses the second.
	/// </summary>
	bool isBlueDragon( StickySymbolsSideExperienceSymbolData data ){
		return data.symbolName == "NORMAL_1_RESPIN"
			|| data.symbolName == "NORMAL_1_RESPIN_1"
			|| data.symbolName == "NORMAL_1_RESPIN_2";
	}

	public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
	{
		StartCoroutine(stickyRoutine(symbolsSideExperienceData, onCompletion));
	}

	IEnumerator finishAnimationRoutineForSticky(System.Action onCompletion)
	{
		
		onCompletion();

		yield break;
	}

	IEnumerator delayForAnimation()
	{
		yield return new WaitForSeconds(1f);
	}
	
	public void setReelSystemForAnimation(ReelSystem reelSystem)
	{
		m_ReelSystem = reelSystem;

	}

	public GameObject[][] getSymbolsForAnimations
	{
		get{ return null;}
	}


	public void OnSpinEnd()
	{
	}
}
}
