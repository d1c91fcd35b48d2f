/*
 * Drives one bat. Hit starts the swing animation, and animation callbacks turn the collider on
 * only around the swing. A collision pushes the struck body and raises OnHit with the contact
 * point. The end of the swing animation disables the collider again and raises OnHitMissed.
 */
using System;
using UnityEngine;

public class BatScript : MonoBehaviour
{
    public Vector2 _hitDirection;
    public EventHandler OnHit;
    public EventHandler OnHitMissed;
    
    private Animator _animator;

    void Start()
    {      
        _animator = GetComponent<Animator>();
        // Normalized so that only the fixed 500000 multiplier sets the size of the impulse.
        _hitDirection.Normalize();

        SetColliderStatus(false);
    }

    void Update()
    {
    }

    private void SetColliderStatus(bool enabled)
    {
        GetComponent<Collider2D>().enabled = enabled;
    }

    public void Hit()
    {
        _animator.SetBool("Stop", false);
        _animator.SetTrigger("Hit");
    }

    public void OnBatIsAboutToHit()
    {
        // Opens the hit window. The collider stays disabled at other times, so a resting bat
        // registers no contacts.
        SetColliderStatus(true);
    }

    public void OnHitAnimationCompleted()
    {
        SetColliderStatus(false);

        // Doing Hit animation but missed the pinata
        if (OnHitMissed != null)
        {
            OnHitMissed(this, EventArgs.Empty);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Stop lets the animator cut the swing short, and Hit clears it again before the next
        // swing.
        _animator.SetBool("Stop", true);

        // Pushing the pinata
        collision.collider.GetComponent<Rigidbody2D>().AddForceAtPosition(500000.0f * _hitDirection,
            collision.contacts[0].point, ForceMode2D.Impulse);

        SetColliderStatus(false);

        // We hit the pinata!
        if (OnHit != null)
        {
            BatHitEventArgs args = new BatHitEventArgs();
            args.HitPosition = collision.contacts[0].point;
             
            OnHit(this, args);
        }
    }
}
