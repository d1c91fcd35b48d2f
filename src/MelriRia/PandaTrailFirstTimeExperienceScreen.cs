/*
 * Two-step first-time overlay. Awake wires the visible next button and the hidden play button. The
 * first next click changes the explanation sprite, replaces the full dark layer with a hollow one,
 * shows the arrow and enables the play button. After that, a play click is forwarded to
 * onPlayClick.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class PandaTrailFirstTimeExperienceScreen : MonoBehaviour
    {
        private static readonly string FIRST_CHALLENGE_EXPLANATION_SPRITE_NAME = "SN_panda_world_map_first_challenge";
        [SerializeField]
        private tk2dUIItem nextButton;
        [SerializeField]
        private tk2dSprite textSprite;
        [SerializeField]
        private GameObject arrowObject;
        [SerializeField]
        private GameObject fullDarkLayer;
        [SerializeField]
        private GameObject hollowDarkLayer;
        [SerializeField]
        private tk2dUIItem hiddenPlayButton;

        private Action onNextClick;
        public Action onPlayClick;

        void Awake()
        {
            hiddenPlayButton.OnClick += onPlayClickEvent;
            nextButton.OnClick += onNextClickEvent;
        }

        /// <summary>
        /// Hiding the next button means this step can be triggered only once; the play button
        /// becomes reachable only from here.
        /// </summary>
        private void onNextClickEvent()
        {
            textSprite.SetSprite(FIRST_CHALLENGE_EXPLANATION_SPRITE_NAME);
            nextButton.gameObject.SetActive(false);
            arrowObject.SetActive(true);
            fullDarkLayer.SetActive(false);
            hollowDarkLayer.SetActive(true);
            hiddenPlayButton.gameObject.SetActive(true);
        }
        private void onPlayClickEvent()
        {
            // A play click is ignored while onPlayClick is unassigned.
            if (onPlayClick != null)
            {
                onPlayClick();
            }
        }

    }
}
