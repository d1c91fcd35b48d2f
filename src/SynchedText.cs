using UnityEngine;

[RequireComponent (typeof(tk2dTextMesh))]
public class SynchedText : MonoBehaviour {

	public tk2dTextMesh textToCopy;
	private tk2dTextMesh myText;

	// Use this for initialization
	void Start () {
		myText = GetComponent<tk2dTextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		// Copies every frame, so any text set directly on this mesh is overwritten on the next
		// frame.
		myText.text = textToCopy.text;
	}
}
