using UnityEngine;

public class SlotMachineCasinoLobbyPersistentData : MonoBehaviour 
{
	public float _lastScrollAreaPosition;
	/// <summary>
	/// Both the featured machine and its default start as the same machine name.
	/// </summary>
	public string featuredMachine = "diabloslots";
	public string defaultFeaturedMachine = "diabloslots";

	// Use this for initialization
	void Start ()
	{
		_lastScrollAreaPosition = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
