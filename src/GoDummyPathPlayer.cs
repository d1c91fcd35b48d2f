/*
 * Moves this object along the nodes of its GoDummyPath component with a GoKit tween created in
 * Start, which either loops forever or plays once.
 */
using UnityEngine;
using System.Linq;

public class GoDummyPathPlayer : MonoBehaviour {
	public float durationPerLoop;
	public bool isLoopable = true;
	public GoEaseType easeType;
	public bool useStrightLines = false;

	private GoTweenChain tweenChain;
	private GoDummyPath path;

	// Use this for initialization
	void Start () {
		path = GetComponent<GoDummyPath>();
		// set zeropos on tranform and gospline path with gameObject.transform pos as 0 instead of Zero (0,0,0)
		var dummyBalloonPath = path.nodes.ToArray();
		Vector3[] splineNodes = new Vector3[dummyBalloonPath.Length];
		for (int i = 0; i < dummyBalloonPath.Length; ++i) {
			Vector3 node = dummyBalloonPath[i];
			// Each node keeps its x and y but takes this object's current z, so the whole path
			// lies in the object's depth plane.
			Vector3 zeroPos = new Vector3(node.x, node.y, transform.position.z);
			splineNodes[i] = zeroPos;
		}
		GoSpline path1 = new GoSpline(splineNodes, useStrightLines);
		path1.buildPath();

		var goTweenConfig = new GoTweenConfig().setEaseType(easeType);
		var tweenProperty = new PositionPathTweenProperty(path1, false, false, GoLookAtType.None, null);
		
		goTweenConfig.addTweenProperty(tweenProperty);

		var tween = new GoTween(gameObject.transform, durationPerLoop, goTweenConfig);

		if(isLoopable) {
			// Iterations of -1 makes the chain repeat without end, and the chain is kept in a
			// field so OnDestroy can destroy it.
			tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			tweenChain.append(tween);
			tweenChain.play();
		} else {
			Go.addTween(tween);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Only the looping chain is destroyed here, because the one-shot tween passed to Go.addTween
	/// is not kept in a field.
	/// </summary>
	void OnDestroy() {
		if(tweenChain != null && isLoopable) {
			tweenChain.destroy();
		}
	}
}
