/*
 * Drives one falling coin or coin bag. SetScore picks coin or bag art and the collider size from
 * the value, then starts a relative fall-and-spin tween. Touching any trigger destroys the object,
 * and only a collider named treasureBox gets a sound and adds the value to VaultController's
 * score.
 */
using UnityEngine;


namespace MelriRia.Bonuses{ 
public class VaultCoinController : MonoBehaviour {

	private const float COIN_FALLING_DURATION_MIN = 1.7f;
	private const float COIN_FALLING_DURATION_MAX = 2.2f;
	private const float BAG_FALLING_DURATION_MIN = 1.2f;
	private const float BAG_FALLING_DURATION_MAX = 1.7f;
    private const float SPEED_TOLERANCE = 40;
    private const float ANGULAR_VELOCITY_RANGE = 150f;
	/// <summary>
	/// Both fall tweens move the object this far down from where it started.
	/// </summary>
	private const float RELATIVE_FALLING_ALTITUDE = -1000.0f;

	public float coinRadius;
	public float coinYPosition;
	public float bagRadius;
	public float bagYPosition; 

		public AudioClip coinHit;
		public AudioClip bagHit;


	private CircleCollider2D circleCollider;
	private tk2dSprite sprite;
	private int score; 

    private Rigidbody2D rigidbody;

    private bool isCoin;

	// Use this for initialization
	void Awake () {
		sprite = this.gameObject.GetComponent<tk2dSprite>();
		circleCollider = GetComponent<CircleCollider2D>();
        rigidbody = gameObject.GetComponent<Rigidbody2D>();
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Destroy runs for any trigger contact; only contact with the box plays a sound and scores.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		if(other.name == "treasureBox") { 
				if(isCoin)
					SoundManager.sharedManager().playEffect(coinHit);
				else
					SoundManager.sharedManager().playEffect(bagHit);

                VaultController.instance.AddScore(score);
		};

		Destroy(gameObject); 
	}

	/// <summary>
	/// SetScore must follow Awake, because it uses the cached sprite and collider. 25 and values
	/// above 50 get a bag, other values below 50 get a coin, and exactly 50 picks either with equal
	/// odds; for example, 10 gives coin-10-hd.
	/// </summary>
	public void SetScore(int value){
		score = value; 

		if(score > 50 || score == 25)
			SetBagImage(score);
		else if(score < 50) { 
			SetCoinImage(score);
		} else { //score == 50 
			if(UnityEngine.Random.Range(0,2) == 0 ) 
				SetCoinImage(score);
			else 
				SetBagImage(score);
		}

	}

	void SetBagImage(int score){ 
        sprite.SetSprite("coinbag-" + score.ToString() + "-hd");
        circleCollider.radius = bagRadius;
        circleCollider.offset = new Vector2(circleCollider.offset.x, bagYPosition );
		getFallTween(gameObject, UnityEngine.Random.Range(BAG_FALLING_DURATION_MIN, COIN_FALLING_DURATION_MIN)).play();

		isCoin = false;
    }

    void SetCoinImage(int score)
    {
        sprite.SetSprite("coin-" + score.ToString() + "-hd");
        circleCollider.radius = coinRadius;
        circleCollider.offset = new Vector2(circleCollider.offset.x, coinYPosition );
		getFallTween(gameObject, UnityEngine.Random.Range(1.7f, COIN_FALLING_DURATION_MAX)).play();


		isCoin = true;
	}

	private GoTweenFlow getFallTween(GameObject gameObj, float duration) { 
		GoTween posTween = gameObj.transform.positionTo(duration, new Vector3(0.0f, RELATIVE_FALLING_ALTITUDE, 0.0f), true);
		// Movement is relative; the end rotation is a whole number of degrees from -180 to 180
		// inclusive, since the integer Range excludes its maximum.
		GoTween rotTween = gameObj.transform.eulerAnglesTo(duration, new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-180, 180 + 1)), true);
		

		// Both tweens are inserted at time 0, so the fall and the spin run together.
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0.0f, posTween);
		flow.insert(0.0f, rotTween);
		return flow;
	}
}
}
