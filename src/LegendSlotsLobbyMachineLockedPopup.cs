/*
 * Plays a two-step pop animation on a popup that shows a text message, then reports back through a
 * callback. Show starts a coroutine that fires the PopOut trigger, waits 1.5 seconds, fires the
 * PopIn trigger and then polls a flag that only PopInAnimationCompletedEvent sets, so the close
 * callback runs only after that method has been called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LegendSlotsLobbyMachineLockedPopup : MonoBehaviour
{
    public tk2dTextMesh _textMesh;

    private Animator _animator;

    private bool _popInAnimationCompleted;
    private bool _popOutAnimationCompleted;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Show(System.Action onPopupClose)
    {
        StartCoroutine(ShowPopupCoroutine(onPopupClose));
    }

    private IEnumerator ShowPopupCoroutine(System.Action onPopupClose)
    {
        _popInAnimationCompleted = false;
        _popOutAnimationCompleted = false;

        PopOut();

        yield return new WaitForSeconds(1.5f);

        PopIn();

        // waiting for animation to complete
        while (!_popInAnimationCompleted)
        {
            // If PopInAnimationCompletedEvent is never called, this loop never ends and
            // onPopupClose is never invoked.
            yield return null;
        }

        if (onPopupClose != null)
        {
            onPopupClose();
        }
    }

    private void PopIn()
    {
        _animator.SetTrigger("PopInTrigger");
    }

    private void PopOut()
    {
        _animator.SetTrigger("PopOutTrigger");
    }

    public void SetText(string text)
    {
        _textMesh.text = text;
    }

    public void PopInAnimationCompletedEvent()
    {
        _popInAnimationCompleted = true;
    }

    public void PopOutAnimationCompletedEvent()
    {
        _popOutAnimationCompleted = true;
    }
}
