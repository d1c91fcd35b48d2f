/*
 * Reports coin events to subscribed listeners: a click found by a pointer raycast, a ground hit
 * when the animator reaches Idle, and collection on entering a trigger tagged Pot.
 */
using System;
using UnityEngine;

public class CoinScript : MonoBehaviour
{

    #region Variables

    Animator _animator;

    public EventHandler CoinCollected;
    public EventHandler CoinHitGround;
    public EventHandler CoinClicked;
    #endregion

    #region Unity Events
    void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        // A random animation speed between 0.3 and 0.5 gives each coin its own pace.
        _animator.speed = UnityEngine.Random.Range(0.3f, 0.5f);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // A zero-direction ray tests only the world point under the pointer, and the object
            // check below limits the click to the coin that was hit.
            RaycastHit2D hitInformation = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);
            // RaycastHit2D can be either true or null, but has an implicit conversion to bool, so we can use it like this
            if (hitInformation)
            {
                if (hitInformation.collider.gameObject == this.gameObject)
                {
                    if (CoinClicked != null)
                    {
                        CoinClicked(this.gameObject, null);
                    }
                }
            }
        }
        AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0);
        // This is checked every frame, so CoinHitGround is raised on every frame the base layer
        // stays in Idle, not just once.
        if (currentState.IsName("Idle") && CoinHitGround != null)
        {
            CoinHitGround(this.gameObject, System.EventArgs.Empty);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Pot" && CoinCollected != null)
        {
            CoinCollected(this.gameObject, System.EventArgs.Empty);
        }
    }

    void OnDestroy()
    {
    }
    #endregion
}
