using UnityEngine;

/// <summary>
/// OnReels wild side experience odds - unused script
/// </summary>
public class OnReelsWildSideExperienceOdds : MonoBehaviour {

	private void Start() {
		
	}

	private void Update() {
		
	}

}
