/*
 * Slides a cannon sprite onto the screen, rocks it gently while it waits, then plays a short
 * muzzle flash and a smoke puff when fired, reporting each stage through finishedSlideIn,
 * finishedFire and finishedSlideOut. SlideIn must run before SlideOut, because SlideIn records the
 * position that SlideOut tweens back to. The rocking coroutine and Fire share the finished flag:
 * Fire sets it, and the rocking loop exits at its next check.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MelriRia
{
public class CannonController : MonoBehaviour
{

    [SerializeField] private ParticleSystem cannonSmoke;
    [SerializeField] private GameObject cannonNozzlePosition;
    [SerializeField] private GameObject explosionImage;
    [SerializeField] private GameObject cannonFirePosition;
    [SerializeField] private SpriteRenderer cannonImage;
    [SerializeField] private float cannonImageRotation = 2.5f;

    /// <summary>
    /// Captured by SlideIn before the cannon moves; if SlideOut runs first it tweens to the default
    /// zero vector.
    /// </summary>
    private Vector3 canonOutOfScreenPosition;
    public Action finishedFire;
    public Action finishedSlideIn;
    public Action finishedSlideOut;
    /// <summary>
    /// Set by Fire and read by cannonLightSwing; nothing here sets it back to false.
    /// </summary>
    private bool finished;

    public void SlideIn(float animTime)
    {
        canonOutOfScreenPosition = this.gameObject.transform.localPosition;
        this.gameObject.SetActive(true);
        GoTween tween = transform.localPositionTo(animTime, cannonFirePosition.transform.localPosition);
        tween.setOnCompleteHandler((tween1) =>
        {
            // Rocking starts only after the slide tween completes, so the cannon is already at the
            // fire position.
            StartCoroutine(this.cannonLightSwing());
            if (this.finishedSlideIn != null) finishedSlideIn();
        });
    }

    public void SlideOut(float animTime)
    {
        GoTween tween = transform.localPositionTo(animTime, canonOutOfScreenPosition);
        tween.setOnCompleteHandler((tween1) => 
                                   {
            this.gameObject.SetActive(false);
            if (this.finishedSlideOut != null) finishedSlideOut();
                                   }
                                   );
    }

    public void Fire()
    {
        this.finished = true;
        StopCoroutine(this.cannonLightSwing());
        StartCoroutine(this.fire());

    }

    private IEnumerator cannonLightSwing()
    {
        // Each pass tweens z to the captured value plus cannonImageRotation, waits two seconds,
        // then tweens to the captured value minus it and waits again; with the default 2.5 it
        // rocks between +2.5 and -2.5 around cannonImageZ.
        float cannonImageZ = this.cannonImage.transform.localRotation.z;
        while (!this.finished)
        {
            GoTween tween = cannonImage.transform.localRotationTo(2.0F, new Vector3(cannonImage.transform.localRotation.x, cannonImage.transform.localRotation.y, cannonImageZ + cannonImageRotation));
            tween.easeType = GoEaseType.QuadOut;
            if (this.finished)
            {
                break;
            }
            yield return new WaitForSeconds(2.0f);
            if (this.finished)
            {
                break;
            }
            tween = cannonImage.transform.localRotationTo(2.0F, new Vector3(cannonImage.transform.localRotation.x, cannonImage.transform.localRotation.y, cannonImageZ - cannonImageRotation));
            tween.easeType = GoEaseType.QuadOut;
            if (this.finished)
            {
                break;
            }
            yield return new WaitForSeconds(2.0f);
            if (this.finished)
            {
                break;
            }
        }
        // Reached once finished is set; the image returns to the captured z in 0.1 seconds.
        GoTween resetTween = cannonImage.transform.localRotationTo(0.1f, new Vector3(cannonImage.transform.localRotation.x, cannonImage.transform.localRotation.y, cannonImageZ));
        yield break;
    }

    private IEnumerator fire()
    {
        // The flash shows at its own scale, then at 1.7, then at 0.3, for 0.05 seconds each, and
        // hides about 0.15 seconds after Fire; finishedFire is raised before the smoke spawns.
        this.explosionImage.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        this.explosionImage.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
        yield return new WaitForSeconds(0.05f);
        this.explosionImage.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        yield return new WaitForSeconds(0.05f);
        this.explosionImage.SetActive(false);
        if (this.finishedFire != null)
        {
            this.finishedFire();
        }
        ParticleSystem cannonSmokeClone = Instantiate(this.cannonSmoke) as ParticleSystem;
        // Parenting to the nozzle's parent and copying its local position puts the smoke at the
        // muzzle in the same space.
        cannonSmokeClone.transform.SetParent(this.cannonNozzlePosition.transform.parent);
        cannonSmokeClone.transform.localPosition = this.cannonNozzlePosition.transform.localPosition;
        cannonSmokeClone.Play();
		
    }

}
}
