/*
 * Shows a wild-copy effect for trigger results. Each trigger "wild_on_reel_1" to "wild_on_reel_3"
 * starts a coroutine that moves seven wild sprites from reel N-1 onto reel N+2, where they become
 * that reel's animated symbols. The copies run at the same time, one sound plays if any started,
 * and the main routine waits for all of them before reporting a win of 0. As a background changer
 * it also starts and stops a fire-rain effect.
 */
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public sealed class QueenOfDragonsDisplayer : EnforceReelStateDisplayer, IBackgroundChanger
{
	[SerializeField]
	private tk2dSprite m_SymbolSpritePrefab;

	[SerializeField]
	private Reel[] m_Reels;

	[SerializeField]
	private AudioClip duplicationSound;
	
	[SerializeField]
	private ParticleSystem m_FireRainParticles;

    /// <summary>
    /// One slot per trigger reel, indexed 0 to 2; each slot is cleared once its coroutine has been
    /// awaited.
    /// </summary>
    private Coroutine[] m_ActiveCoroutines = new Coroutine[3];

    public QueenOfDragonsDisplayer() { }

	void Awake()
	{
		// The rain stays off until ChangeBackground is called.
		m_FireRainParticles.Stop();
	}

    public override void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
    {
	    // The win is cast without a check, so only EnforceReelStateSideExperienceWin objects may
	    // reach this displayer.
	    StartCoroutine(mainRoutine((EnforceReelStateSideExperienceWin) win, onWinEnd));
    }

    private IEnumerator mainRoutine(EnforceReelStateSideExperienceWin win, System.Action<long> onWinEnd)
    {
        bool didPlayAnimation = false;

        foreach (var resultData in win.resultSet.GetSideExperiencesResultData())
        {
	        // Non-trigger results are ignored. If the same trigger appears twice, the second
	        // coroutine replaces the first in its slot, and the first still runs but is not
	        // awaited.
	        if (resultData.type == SideExperienceDataType.TRIGGER)
	        {
		        TriggerResultData trigger = ((TriggerResultData)resultData);
		        if (trigger.trigger == "wild_on_reel_1")
		        {
			       m_ActiveCoroutines[0] = StartCoroutine(showReelAnimation(win, 0));
			       didPlayAnimation = true;
		        }
		        if (trigger.trigger == "wild_on_reel_2")
		        {
			        m_ActiveCoroutines[1] = StartCoroutine(showReelAnimation(win, 1));
			        didPlayAnimation = true;
		        }
		        if (trigger.trigger == "wild_on_reel_3")
		        {
			        m_ActiveCoroutines[2] = StartCoroutine(showReelAnimation(win, 2));
			        didPlayAnimation = true;
		        }
	        }
        }

        if (didPlayAnimation)
        {
	        // Plays once however many reels were triggered.
	        SoundManager.sharedManager().playEffectFromClip(duplicationSound);
        }
        
        // Awaits the slots in index order; since the copies run side by side, the total wait is
        // about the longest one.
        for (int i = 0 ; i < m_ActiveCoroutines.Length ; i++)
        {
            if (m_ActiveCoroutines[i] != null)
            {
                yield return m_ActiveCoroutines[i];
                m_ActiveCoroutines[i] = null;
            }
        }

        // This effect only changes reels, so it reports 0 as its win.
        onWinEnd(0);
    }

    /// <summary>
    /// Uses m_Reels[index] as the source and m_Reels[index + 3] as the destination, e.g.
    /// "wild_on_reel_2" gives index 1 and destination reel 4. So at least six reels are needed, and
    /// the destination needs seven symbols.
    /// </summary>
    private IEnumerator showReelAnimation(EnforceReelStateSideExperienceWin win, int index)
    {
       
        List<tk2dSprite> sprites = new List<tk2dSprite>();

        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(Object.Instantiate(m_SymbolSpritePrefab));

        // Stacks two copies on the first source symbol, three on the second and two on the third,
        // each 0.02 nearer the camera than the one before so none of them z-fight.
        sprites[0].transform.position = m_Reels[index].symbolList[0].transform.position + new Vector3(0, 0, -0.02f * 1);
        sprites[1].transform.position = m_Reels[index].symbolList[0].transform.position + new Vector3(0, 0, -0.02f * 2);
        sprites[2].transform.position = m_Reels[index].symbolList[1].transform.position + new Vector3(0, 0, -0.02f * 3);
        sprites[3].transform.position = m_Reels[index].symbolList[1].transform.position + new Vector3(0, 0, -0.02f * 4);
        sprites[4].transform.position = m_Reels[index].symbolList[1].transform.position + new Vector3(0, 0, -0.02f * 5);
        sprites[5].transform.position = m_Reels[index].symbolList[2].transform.position + new Vector3(0, 0, -0.02f * 6);
        sprites[6].transform.position = m_Reels[index].symbolList[2].transform.position + new Vector3(0, 0, -0.02f * 7);

        yield return new WaitForSeconds(0.5f);

        // After 0.5 s each copy moves over 0.5 s to a point taken from the destination reel's
        // symbol positions, keeping its own z.
        Go.to(sprites[0].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[0].transform.position.x, m_Reels[index+3].symbolList[0].transform.position.y, sprites[0].transform.position.z)));
        Go.to(sprites[1].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[1].transform.position.x, m_Reels[index+3].symbolList[1].transform.position.y, sprites[1].transform.position.z)));
        Go.to(sprites[2].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[2].transform.position.x, m_Reels[index+3].symbolList[2].transform.position.y, sprites[2].transform.position.z)));
        Go.to(sprites[3].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[2].transform.position.x, m_Reels[index+3].symbolList[3].transform.position.y, sprites[3].transform.position.z)));
        Go.to(sprites[4].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[3].transform.position.x, m_Reels[index+3].symbolList[4].transform.position.y, sprites[4].transform.position.z)));
        Go.to(sprites[5].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[4].transform.position.x, m_Reels[index+3].symbolList[5].transform.position.y, sprites[5].transform.position.z)));
        Go.to(sprites[6].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[5].transform.position.x, m_Reels[index+3].symbolList[6].transform.position.y, sprites[6].transform.position.z)));

        yield return new WaitForSeconds(0.5f);

        yield return null;

        for (int i = 0; i < 7; i++)
        {
            SymbolDimensions dimensions = m_Settings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId("WILD");
            Vector3 pos = sprites[i].transform.position;
            // Places the copy 0.5 in front of the matching destination symbol's graphics node; the
            // position is set after addReelObject, so this z is the one kept.
            pos.z =  m_Reels[index + 3].symbolList[i].getGraphicsNodePosition().z + -0.5f;
            m_Reels[index + 3].addReelObject(sprites[i].gameObject);
            sprites[i].transform.position = pos;
            // The prefab must carry an IAnimatedSymbol and a child ParticleSystem, which is
            // stopped once the copy lands.
            m_Reels[index + 3].symbolList[i].setAnimatedSymbol(sprites[i].GetComponent<IAnimatedSymbol>());

            sprites[i].GetComponentInChildren<ParticleSystem>().Stop();
        }
    }

    public void ChangeBackground()
    {
	    // Starts the fire-rain particles while the changed background is shown; RestoreBackground
	    // stops them again.
	    m_FireRainParticles.Play();
    }

    public void RestoreBackground()
    {
	    m_FireRainParticles.Stop();
    }
}
