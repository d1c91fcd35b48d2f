/*
 * Runs a pick game. init builds a list of bucket indices from the win's multiplier, and each pick
 * reveals the next entry's symbol and flies a particle to that bucket. The multiplier's bucket
 * gets three entries plus one appended at the end, so the final pick always lands there. A click
 * on a selection item starts a pick for the next list entry. The last entry disables all items,
 * waits for its flight, pulses that bucket and opens a summary screen whose collect button closes
 * both screens. init has to run before any click, since clicks read m_SelectionIndexes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MelriRia;

public class PhoenixSymbolSideBarWinScreen : MonoBehaviour
{
	[SerializeField]
	OneTimeParticleTrail[] m_ShootParticles;

	[SerializeField]
	tk2dSprite[] m_SymbolRevealSprites;

	[SerializeField]
	GameObject m_SelectionItemsContainer;

	/// <summary>
	/// Gathered in Awake from the container, inactive children included.
	/// </summary>
	tk2dUIItem[] m_SelectionItems;

	[SerializeField]
	ItemSelectionBucket[] m_PhoenixBuckets;

	/// <summary>
	/// The bucket index for each pick, in order; the last entry is always the multiplier's bucket.
	/// </summary>
	List<int> m_SelectionIndexes;

	int m_SelectionIndexesCounter;

	[SerializeField]
	NightOfTheWolfBonusSummary m_WinScreen;

	[SerializeField]
	GameObject m_PickParticlePrefab;

	[SerializeField]
	tk2dUIItem m_Instructions;

	SymbolSideBarSideExperienceWin m_WinData;

	bool m_BonusEnded;

	[SerializeField]
	[Space(10)]
	AudioClip m_LoopingSound;

	[SerializeField]
	AudioClip m_RevealSound;

	[SerializeField]
	AudioClip m_WinSound;

	[SerializeField]
	AudioClip m_PhoenixGainSound;

	[SerializeField]
	AudioClip m_OnCollectSound;

	[SerializeField]
	AudioClip m_StartSound;

	void Awake()
	{
		m_SelectionItems = m_SelectionItemsContainer.GetComponentsInChildren<tk2dUIItem>(true);

		for (int counter = 0; counter < m_SelectionItems.Length; counter++)
		{
			// Copying the loop variable gives each click handler its own item index.
			var index = counter;
			m_SelectionItems[counter].OnClick += () =>
			{
				StartCoroutine(onPhoenixClick(index));
				// Disabling the item prevents picking the same one twice.
				m_SelectionItems[index].enabled = false;
			};
		}

		// Clicking the instructions starts the looping music and removes them.
		m_Instructions.GetComponent<tk2dUIItem>().OnClick += () =>
		{
			SoundManager.sharedManager().crossInBackgroundMusic(m_LoopingSound);
			GameObject.Destroy(m_Instructions.gameObject);
		};
	}

	void onCollect()
	{
		GetComponent<MelriRia.Screen>().Close();
	}

	void Start()
	{
		SoundManager.sharedManager().crossInBackgroundMusic(null);
		SoundManager.sharedManager().playEffect(m_StartSound);

	}

	public void init(SymbolSideBarSideExperienceWin win)
	{
		m_WinData = win;
		var multiplierIndex = 0;

		// Multipliers 20, 10 and 5 map to buckets 0, 1 and 2; any other value stays at bucket 0.
		switch (win.data.multiplier)
		{
			case 20:
				multiplierIndex = 0;
			break;

			case 10:
				multiplierIndex = 1;
			break;

			case 5:
				multiplierIndex = 2;
			break;
		}

		m_SelectionIndexes = new List<int>(12);

		// The multiplier's bucket gets 3 entries and every other bucket gets 0 to 3, because
		// Random.Range with ints excludes the upper bound.
		for (int x = 0; x < m_PhoenixBuckets.Length; x++)
		{
			var quantity = 3;
			if (x != multiplierIndex)
			{
				quantity = UnityEngine.Random.Range(0, 4);
			}

			for (int i = 0; i < quantity; i++)
			{
				m_SelectionIndexes.Add(x);
			}
		}

		var count = m_SelectionIndexes.Count;
		// Only the first Length positions are swapped, each with a random position from the whole
		// list, so the order is only partly mixed.
		for (int i = 0; i < m_PhoenixBuckets.Length; i ++)
		{
			var index = UnityEngine.Random.Range(0, count);
			var pickedIndex = m_SelectionIndexes[index];
			m_SelectionIndexes[index] = m_SelectionIndexes[i];
			m_SelectionIndexes[i] = pickedIndex;
		}

		// Appended after mixing, so the last pick always fills the multiplier's bucket and brings
		// it to 4 items, while other buckets reach at most 3. For multiplier 10 with three
		// buckets, a mixed [0, 1, 1, 1, 2] gains a final 1, giving six picks.
		m_SelectionIndexes.Add(multiplierIndex);
	}

	/// <summary>
	/// The counter is passed in because the field moves on as soon as a non-final pick starts. The
	/// routine, including the flight's completion handler, reads the bucket index from this
	/// captured position.
	/// </summary>
	IEnumerator phoenixPickRoutine(int index, int selectionIndexesCounter)
	{

		SoundManager.sharedManager().playEffect(m_RevealSound);
		var pickParticle = Instantiate(m_PickParticlePrefab) as GameObject;
		pickParticle.transform.parent = m_SelectionItems[index].transform;
		pickParticle.transform.localPosition = -4 * Vector3.forward;

		var sprite = Instantiate(m_SymbolRevealSprites[m_SelectionIndexes[selectionIndexesCounter]]) as tk2dSprite;
		sprite.transform.parent = m_SelectionItems[index].transform;
		sprite.transform.localPosition = -0.1f * Vector3.forward;
		sprite.transform.localScale = Vector3.one;
		// The reveal tint runs over 1 s, and the item's own renderer is hidden only after it ends.
		var t = Go.to(sprite, 1, new GoTweenConfig().colorProp("color", new Color(1, 0, 1), false));
		yield return StartCoroutine(t.waitForCompletion());
		m_SelectionItems[index].GetComponent<Renderer>().enabled = false;
		var particle = Instantiate(m_ShootParticles[m_SelectionIndexes[selectionIndexesCounter]]) as OneTimeParticleTrail;
		particle.transform.localScale = Vector3.zero;
		particle.transform.position = m_SelectionItems[index].transform.position + (-3 * Vector3.forward);
		var targetPos = m_PhoenixBuckets[m_SelectionIndexes[selectionIndexesCounter]].transform.position;
		// Setting z to the particle's own z keeps the flight in one depth plane.
		targetPos.z = particle.transform.position.z;
		// A three-point spline through the start, a point 200 units left or right with even
		// chance, and the bucket gives a curved 0.5 s flight.
		Vector3[] path = new[] { particle.transform.position, particle.transform.position + (UnityEngine.Random.value < 0.5f ? Vector3.left * 200 : Vector3.right * 200), targetPos };
		t = Go.to(particle.transform, 0.5f, new GoTweenConfig().positionPath(new GoSpline(path)).onComplete((_t) =>
		{
			m_PhoenixBuckets[m_SelectionIndexes[selectionIndexesCounter]].addItemToBucket();
			particle.DestroyParticles();
			var sprt = m_PhoenixBuckets[m_SelectionIndexes[selectionIndexesCounter]].transform.FindChild("sprite").GetComponent<tk2dSprite>();
			// Killing earlier tweens on the bucket sprite makes a new flash restart from grey
			// instead of stacking on an older one.
			Go.killAllTweensWithTarget(sprt);
			sprt.color = new Color(0.5f, 0.5f, 0.5f, 1);
			// Flashes from grey to white and back using two ping-pong iterations.
			Go.to(sprt, 0.5f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1)).setIterations(2, GoLoopType.PingPong));
			SoundManager.sharedManager().playEffect(m_PhoenixGainSound);
		}));
		var toColor = sprite.color;
		toColor.a = 0.75f;
		Go.to(sprite, 0.5f, new GoTweenConfig().colorProp("color", toColor));
		yield return StartCoroutine(t.waitForCompletion());
	}

	IEnumerator onPhoenixClick(int index)
	{
		if (m_BonusEnded)
		    yield break;
		
		// True only for the last list entry: with 7 entries, the seventh click (counter 6) ends
		// the bonus.
		if ((m_SelectionIndexesCounter + 1) >= m_SelectionIndexes.Count)
		{
			m_BonusEnded = true;
			foreach (var item in m_SelectionItems)
			{
				item.enabled = false;
			}
			yield return StartCoroutine(phoenixPickRoutine(index, m_SelectionIndexesCounter));
			Go.to(m_PhoenixBuckets[m_SelectionIndexes[m_SelectionIndexesCounter]].transform, 0.5f, new GoTweenConfig().scale(1.2f).setIterations(5, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut));
			yield return new WaitForSeconds(2);
			showEndScreen();
		}
		else
		{
			// Not awaited, so several flights can run at once, and the counter advances
			// immediately.
			StartCoroutine(phoenixPickRoutine(index, m_SelectionIndexesCounter));
			m_SelectionIndexesCounter++;
		}
	}

	void showEndScreen()
	{
		SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
		SoundManager.sharedManager().playEffect(m_WinSound);
		var screen = Instantiate(m_WinScreen) as NightOfTheWolfBonusSummary;
		Go.from(screen.transform, 0.5f, new GoTweenConfig().scale(0));
		// Passes the multiplier, the win divided by the multiplier, and the win: a win of 200 with
		// multiplier 20 gives 20, 10 and 200.
		screen.runSummary(m_WinData.data.multiplier, m_WinData.getWinAmount() / m_WinData.data.multiplier, m_WinData.getWinAmount());
		screen.GetComponentInChildren<tk2dUIItem>().OnClick += () =>
		{
			SoundManager.sharedManager().playEffect(m_OnCollectSound);
			screen.GetComponent<MelriRia.Screen>().Close();
			SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
			GetComponent<MelriRia.Screen>().Close();
		};
	}
}
