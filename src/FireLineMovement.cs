/*
 * Draws a line as a chain of particle emitters. Each segment between consecutive points gets its
 * own clone of p_SelfReferance, which a GoKit tween moves from one point to the next while it
 * emits. Each tween's completion starts the next segment, and the last segment raises
 * onAnimationComplete. o_SegmentObjects keeps every clone so that Destroy can remove them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

public class FireLineMovement : MonoBehaviour, MelriRia.IAnimatedLineDrawer
{
	/// <summary>
	/// Object cloned once per segment; each clone's ParticleSystem is stopped until the clone has
	/// been placed at its start point.
	/// </summary>
	public GameObject p_SelfReferance;
    
	private List<Vector3> m_Segments = new List<Vector3>();
	private Color m_Color;
	private float m_MovementSpeed;

	private ParticleSystem m_System;

    public System.Action onAnimationComplete { get; set; }

	private bool f_AnimationComplete = false;

	public GameObject o_TrailParticleObject;

	private List<GameObject> o_SegmentObjects;
	/// <summary>
	/// Added to every point inside SetMovementPoints, so it must be set before that call; changing
	/// it later does not move points already stored.
	/// </summary>
	public Vector3 shift = Vector3.zero;
    private int n_CurrentSegmentDrawn;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Resets all per-run state. A null array leaves the point list empty, and startMoving then
	/// throws. Example: points (0,0,0) and (1,0,0) with shift (0,1,0) are stored as (0,1,0) and
	/// (1,1,0).
	/// </summary>
	public void SetMovementPoints(Vector3[] i_Segments)
	{
        n_CurrentSegmentDrawn = 1;
		f_AnimationComplete = false;
		o_SegmentObjects = new List<GameObject>();
		m_Segments = new List<Vector3>();
		if (null != i_Segments)
		{
			foreach (Vector3 vec in i_Segments)
				m_Segments.Add(vec + shift);
		}
	}

	public void SetColor(Color i_Color)
	{
		m_Color = i_Color;
	}

	/// <summary>
	/// Used as the tween duration of every segment, so N points take about N-1 times this value,
	/// plus a 0.01 s delay per segment.
	/// </summary>
	public void SetMovementSpeedPerSegment(float i_Speed)
	{
		m_MovementSpeed = i_Speed;
	}

	/// <summary>
	/// Starts a chain from the segment index held in n_CurrentSegmentDrawn, unless the completion
	/// handler has already run.
	/// </summary>
	public void FinishMovementNow()
	{
		if (false == f_AnimationComplete)
		{
			startMovementChain(n_CurrentSegmentDrawn);
		}
	}

    void Awake()
    {
        m_System = GetComponent<ParticleSystem>();
    }

	/// <summary>
	/// Needs SetMovementPoints first, because that call creates o_SegmentObjects. The colour is
	/// applied to every ParticleSystem under this object before any clone is made.
	/// </summary>
	public void startMoving()
	{
		if (m_Segments.Count < 2)
		{
			throw new System.ArgumentException("Segment must have at least two points");
		}
		foreach (ParticleSystem parSys in this.GetComponentsInChildren<ParticleSystem>())
		{
			parSys.startColor = m_Color;
		}
		startMovementChain(0);
	}

	private void startMovementChain(int fromSegment)
	{
		moveToNextPosition(fromSegment);
	}


	/// <summary>
	/// With 4 points, indices 0 and 1 take the else branch and chain onward, index 2 (Count-2)
	/// takes the final branch, and index 3 only logs a warning.
	/// </summary>
	private void moveToNextPosition(int startSegment)
	{
		//we duplicate the particle.
		GoTween segmentTween;
        GoTweenConfig tweenConfig;
		GameObject newSegment = Object.Instantiate(p_SelfReferance) as GameObject;
		newSegment.GetComponent<ParticleSystem>().Stop();
		if (startSegment == m_Segments.Count - 1)
		{
			LogManager.sharedManager.LogWarnning("tried to draw a segment past the end");
            return;
		}
		if (m_Segments.Count - 2 <= startSegment)
		{
			newSegment.transform.position = m_Segments[startSegment];
			o_SegmentObjects.Add(newSegment);
			newSegment.GetComponent<ParticleSystem>().Play();
			tweenConfig = new GoTweenConfig();
			// The id is the segment index, which the callback uses to find this segment's clone in
			// o_SegmentObjects.
			tweenConfig.id = startSegment;;
			tweenConfig.addTweenProperty(new PositionTweenProperty(m_Segments[startSegment + 1]));
			tweenConfig.setEaseType(GoEaseType.SineIn);
			tweenConfig.setDelay(0.01f);
			segmentTween = new GoTween(newSegment.transform, m_MovementSpeed, tweenConfig, delegate(AbstractGoTween currentTween) 
			{
				//we stop the last particle in the chain of particles
				n_CurrentSegmentDrawn++;
				o_SegmentObjects[currentTween.id].GetComponent<ParticleSystem>().Stop();
				//we are done
				onAnimationCompletion();
			});
		}
		else
		{
			Vector3 firstPosition = m_Segments[startSegment];
			Vector3 secondPosition = m_Segments[startSegment + 1];
			o_SegmentObjects.Add(newSegment);
			newSegment.transform.position = firstPosition;
			newSegment.GetComponent<ParticleSystem>().Play();
			
			tweenConfig = new GoTweenConfig();
			tweenConfig.id = startSegment;;
			tweenConfig.addTweenProperty(new PositionTweenProperty(secondPosition));
			tweenConfig.setEaseType(GoEaseType.SineIn);
			tweenConfig.setDelay(0.01f);
			// After Destroy clears o_SegmentObjects, the id is out of range, so a tween that
			// finishes later starts no further segments.
			segmentTween = new GoTween(newSegment.transform, m_MovementSpeed, tweenConfig, delegate(AbstractGoTween currentTween) 
			{
				//make sure we don't canceled the animation in the meantime
				if(currentTween.id < o_SegmentObjects.Count)
				{
					ParticleSystem system = o_SegmentObjects[currentTween.id].GetComponent<ParticleSystem>();
					// Stopping 0.2 s after arrival lets this trail overlap the start of the next
					// segment.
					StartCoroutine(delayStopCoroutine(system, 0.2f));

					n_CurrentSegmentDrawn++;
					moveToNextPosition(startSegment + 1);
				}
			});
		}
		Go.addTween(segmentTween);
	}

    private System.Collections.IEnumerator delayStopCoroutine(ParticleSystem particleSystem, float waitDuration)
    {
        yield return new WaitForSeconds(waitDuration);
        particleSystem.Stop();
    }
	
	private void onAnimationCompletion()
	{
		f_AnimationComplete = true;
		if (null != onAnimationComplete)
		{
			onAnimationComplete();
		}
	}

    /// <summary>
    /// Inside this method, Destroy calls with an argument resolve to UnityEngine.Object.Destroy,
    /// not to this method.
    /// </summary>
    public void Destroy()
	{
		for (int i = 0; i < o_SegmentObjects.Count; ++i)
		{
			Destroy(o_SegmentObjects[i]);
		}
		o_SegmentObjects.Clear();

		Destroy(this.gameObject);
    }
}
