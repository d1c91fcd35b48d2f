using UnityEngine;

public class spawner_script : MonoBehaviour {

	public GameObject bubble;
	// Use this for initialization
	void Start () {
		// Places one bubble at a fixed world position when the scene starts.
		Instantiate(bubble, new Vector3(600f, 300f, -10f), Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
