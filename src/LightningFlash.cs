/*
 * Plays a one-off lightning effect: a coroutine hides the beam and animation after animationTime
 * seconds, and the object itself is destroyed once the particle system's duration has passed.
 */
using UnityEngine;
using System.Collections;

public class LightningFlash : MonoBehaviour {
    public GameObject lightningBeam;
    public GameObject lightningAnimation;
    public float animationTime;
    public ParticleSystem lightningParticle;
    public float lightningTime;

	// Use this for initialization

    void Start()
    {
        // Integer Range(0, 2) never returns 2, so this is a coin flip that mirrors about half of
        // the flashes.
        bool flip = Random.Range(0, 2) == 1;

        if (flip)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x * -1, this.transform.localScale.y, this.transform.localScale.z);
        }
        StartCoroutine(removeBeamAndAnimation());
        lightningParticle.Play();
        Destroy(this.gameObject, lightningParticle.duration);
    }

    IEnumerator removeBeamAndAnimation()
    {
        yield return new WaitForSeconds(animationTime);
        lightningBeam.SetActive(false);
        lightningAnimation.SetActive(false);
    }
}
