/*
 * Timed locked-machine message driven by an Animator. Show triggers the pop-out animation, waits
 * 1.5 seconds, triggers pop-in, then waits for the pop-in completion event before notifying and
 * destroying itself.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class TurboSlotsLobbyMachineLockedPopup : MonoBehaviour {
    public tk2dTextMesh _textMesh;
    public Action OnPopupClosed;

    Animator _animator;
    bool _popInAnimationCompleted;
    bool _popOutAnimationCompleted;

    void Awake() {
        _animator = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
    }

    public void Show() {
        StartCoroutine(ShowPopupCoroutine());
    }

    IEnumerator ShowPopupCoroutine() {
        _popInAnimationCompleted = false;
        _popOutAnimationCompleted = false;

        PopOut();
        yield return new WaitForSeconds(1.5f);
        PopIn();

        // Checks every frame until PopInAnimationCompletedEvent sets the flag.
        while (!_popInAnimationCompleted) {
            yield return null;
        }

        // The popup destroys itself only when a close listener is attached.
        if (OnPopupClosed != null) {
            OnPopupClosed();
            Destroy(gameObject);
        }
    }

    void PopIn() {
        _animator.SetTrigger("PopInTrigger");
    }

    void PopOut() {
        _animator.SetTrigger("PopOutTrigger");
    }

    public void SetText(string text) {
        _textMesh.text = text;
    }

    public void PopInAnimationCompletedEvent() {
        _popInAnimationCompleted = true;
    }

    public void PopOutAnimationCompletedEvent() {
        _popOutAnimationCompleted = true;
    }
}
