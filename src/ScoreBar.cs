/*
 * Displays the bonus score as plain integer text and, at game over, slides the bar vertically to
 * local y 0.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ScoreBar : MonoBehaviour
{
    public tk2dTextMesh _scoreTextMesh;	

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetScore(int score)
    {
        _scoreTextMesh.text = score.ToString();
    }

    public void RunGameOverAnimation(float delay)
    {
        GoTweenConfig moveTweenConfig = new GoTweenConfig();
        moveTweenConfig.setEaseType(GoEaseType.Linear);
        moveTweenConfig.delay = delay;

        Vector3 newPosition = new Vector3(this.transform.localPosition.x, 0.0f, this.transform.localPosition.z);
        // Absolute local target that keeps x and z, so the bar moves only vertically.
        PositionTweenProperty posTween = new PositionTweenProperty(newPosition, false, true);
        moveTweenConfig.addTweenProperty(posTween);
        // Replaces the Linear ease set above, so BackOut applies. The one-second move starts after
        // the given delay.
        moveTweenConfig.setEaseType(GoEaseType.BackOut);
        GoTween tween = new GoTween(this.gameObject.transform, 1.0f, moveTweenConfig, (tween1) =>
            {
        });

        Go.addTween(tween);
    }
}
