/*
 * Shows a respins-left popup. The prefab is instantiated under this object and given the remaining
 * count, then runs one of three animations. It is destroyed 0.3 seconds after that animation ends,
 * and then onComplete is called.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class PandaAlienRespinIndication : MonoBehaviour, IRespinsLeftIndicationAnimator
    {
        [SerializeField]
        private GameObject m_RespinPopupPrefab;
        public AudioClip m_RespinsPopupSoundEffect;

        public void RunRespinIndicationAnimation(RespinsLeftResultData respinsData, Action onComplete)
        {
            StartCoroutine(RunRespinIndicationAnimationCoroutine(respinsData, onComplete));
        }

        private IEnumerator RunRespinIndicationAnimationCoroutine(RespinsLeftResultData respinsData, Action onComplete)
        {
            SoundManager.sharedManager().playEffect(m_RespinsPopupSoundEffect);

            GameObject popup = Instantiate(m_RespinPopupPrefab);
            popup.transform.parent = transform;
            RespinPopup respinPopup = popup.GetComponent<RespinPopup>();

            respinPopup.numOfSpinsLeft = respinsData.NumOfRespinsLeft;

            // A count of 1 takes the last-spin animation even when it is also the first respin.
            // The first-spin animation applies only otherwise, and every other case shows the
            // spins-left animation.
            if (respinsData.NumOfRespinsLeft == 1)
            {
                yield return StartCoroutine(respinPopup.runLastSpinAnimation());
            }
            else if (respinsData.IsFirstRespin)
            {
                yield return StartCoroutine(respinPopup.runFirstSpinAnimation());
            }
            else
            {
                yield return StartCoroutine(respinPopup.runSpinsLeftAnimation());
            }

            yield return new WaitForSeconds(0.3f);

            Destroy(popup);
            onComplete();
        }
    }
}
