/*
 * While VaultController's timer is above zero, BeginSpawn's loop spawns one to three coin prefabs
 * every half second at random points between the bound objects, and each one gets its value from a
 * weighted draw.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses{
public class VaultCoinsAndSackSpwaner : MonoBehaviour {
	public GameObject leftBound; 
	public GameObject rightBound;
	public GameObject yBound;

	public GameObject coin;

	Vector3 spawnPosition;

	/// <summary>
	/// Set in Awake; VaultController uses it to start spawning.
	/// </summary>
	public static VaultCoinsAndSackSpwaner instance;


	//Core logics
	int[] coinsScores = {1, 2, 5, 10, 25} ;


	void Awake(){ 
		instance = this;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private IEnumerator Spawn()
    {
        while (VaultController.instance.time > 0)
        {
            int rand = UnityEngine.Random.Range(1, 4);

            for (int i = 0; i < rand; i++)
            {
                // x falls between the two side bounds, and y falls between yBound and the spawner
                // itself.
                spawnPosition = new Vector3(UnityEngine.Random.Range(leftBound.transform.position.x, rightBound.transform.position.x),
                                            UnityEngine.Random.Range(yBound.transform.position.y, gameObject.transform.position.y),
                                            gameObject.transform.position.z);

                GameObject newCoin = (GameObject)Instantiate(coin, spawnPosition, Quaternion.identity);
                VaultCoinController coinController = newCoin.GetComponent<VaultCoinController>();

                int index = generateBiasedChoice();
                coinController.SetScore(coinsScores[index]);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void BeginSpawn()
    {
        StartCoroutine(Spawn());
    }

	int generateBiasedChoice(){ 
		// Draws 0 to 100 inclusive, 101 outcomes: 60 give index 0 (score 1), 27 give index 1 (2),
		// 7 give index 2 (5), 4 give index 3 (10) and 3 give index 4 (25).
		int randRes = UnityEngine.Random.Range(0,101);
		if(randRes > 40) return 0; 
		if(randRes > 13) return 1; 
		if(randRes > 6 ) return 2; 
		if(randRes > 2 ) return 3; 
		return 4; 
	}

}
}
