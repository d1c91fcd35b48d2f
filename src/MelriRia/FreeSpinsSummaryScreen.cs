/*
 * Summary screen component that shows the free spin count and total win and closes through its
 * Screen component. Awake caches the text components and hooks up the close button. Construct then
 * fills in the texts and starts a one-second timer. The close button and the back button both
 * either close the screen or first skip the intro animation.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class FreeSpinsSummaryScreen : MonoBehaviour, IBackButtonListener
    {
        public GameObject freeSpinsNumObject;
        public GameObject winAmountObject;
        public GameObject closeButtonObject;

        private ITextComponent freeSpinsNumText;
        private ITextComponent winAmountText;

        private Screen myScreen;
        
        [SerializeField] private Animator animator;

        private Action onClose;

        private bool skippable;
        private Coroutine skipRoutine;
        /// <summary>
        /// Seconds after Construct before a click closes the screen instead of skipping the
        /// animation.
        /// </summary>
        private float minSkipTime = 1;

        public void onBackButtonPress()
        {
            CloseButton_OnClick();
        }

        /// <summary>
        /// Relies on Awake having already set the text fields; Instantiate runs Awake on an active
        /// prefab before it returns.
        /// </summary>
        public void Construct(int freeSpinsNum, long winAmount, Action onClose)
        {
            winAmountText.text = Tools.getNumericFormatString(winAmount);
            freeSpinsNumText.text = freeSpinsNum.ToString();
            this.onClose = onClose;

            skipRoutine = StartCoroutine(SkipWaitRoutine());
        }

        private IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(minSkipTime);
            skippable = true;
        }

        private void Awake()
        {
            myScreen = GetComponent<Screen>();

            freeSpinsNumText = (ITextComponent)freeSpinsNumObject.GetComponent(typeof(ITextComponent));
            winAmountText = (ITextComponent)winAmountObject.GetComponent(typeof(ITextComponent));
            
            tk2dUIItem closeButton_UIItem = closeButtonObject.GetComponent<tk2dUIItem>();

            closeButton_UIItem.OnClick += CloseButton_OnClick;
        }

        /// <summary>
        /// With no animator the screen closes at once. Otherwise a click closes it only when the
        /// animator is in the FreeSpins Loop state or the timer has run out. An earlier click fires
        /// EndAnimation, marks the screen skippable and stops the timer, so the next click closes
        /// it.
        /// </summary>
        private void CloseButton_OnClick()
        {
            if (animator != null)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("FreeSpins Loop") || skippable)
                {
                    myScreen.Close(()=> {onClose();});
                }
                else
                {
                    animator.SetTrigger("EndAnimation");
                    skippable = true;
                    StopCoroutine(skipRoutine);
                }
            }
            else
            {
                myScreen.Close(()=> {onClose();});
            }
        }
    }
}
