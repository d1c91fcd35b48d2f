/*
 * Shows a competition win popup with an info line and a win amount, and turns its optional close,
 * collect and collect-and-share buttons into the OnClose, OnCollect and OnCollectShare callbacks.
 * Each button runs its callback first and then closes the attached Screen, and the two collect
 * buttons may hold that close back by COLLECT_DELAY seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using TMPro;

namespace MelriRia
{
    [RequireComponent (typeof (Screen))]
    public class PandaRaceWinScreen : MonoBehaviour, ICompetitionWinScreen
    {
        public Action OnClose { get; set; }
        public Action OnCollect { get; set; }
        public Action OnCollectShare { get; set; }
        /// <summary>
        /// Read from the collect button's transform on every access, so it gives its current world
        /// position.
        /// </summary>
        public Vector3 CollectButtonPosition
        {
            get { return collectButtonObject.transform.position; }
        }
        Screen mScreen;
        public GameObject infoLabelObject;
        public GameObject winLabelObject;
        public GameObject closeButtonObject;
        public GameObject collectButtonObject;
        public GameObject collectAndShareButtonObject;
        ITextComponent mInfoText;
        ITextComponent mWinText;
        public AudioClip openSound;
        public float COLLECT_DELAY;


        /// <summary>
        /// Fills only the info and win texts; the text components are looked up in Awake, so that
        /// has to have run first.
        /// </summary>
        public void Create(string title, string info, string win_amount)
        {
            mInfoText.text = info;
            mWinText.text = win_amount;
        }

        void Awake()
        {
            mScreen = GetComponent<Screen>();
            mInfoText = infoLabelObject.GetComponent<ITextComponent>();
            mWinText = winLabelObject.GetComponent<ITextComponent>();

            // Each button is optional; a missing one simply gets no handler.
            if(closeButtonObject != null)
                closeButtonObject.GetComponent<tk2dUIItem>().OnClick += onClose;
            if(collectButtonObject != null)
                collectButtonObject.GetComponent<tk2dUIItem>().OnClick += onCollect;
            if(collectAndShareButtonObject != null)
                collectAndShareButtonObject.GetComponent<tk2dUIItem>().OnClick += onCollectShare;
        }

        void Start()
        {
            if(openSound != null)
                SoundManager.sharedManager().playEffect(openSound);
        }

        void Update()
        {

        }

        void onClose()
        {
            if(OnClose != null)
                OnClose();
            mScreen.Close();
        }

        void onCollect()
        {
            // Disabling the button item first keeps a second click from firing the callback again
            // or starting another close.
            collectButtonObject.GetComponent<tk2dUIItem>().enabled = false;
            if(OnCollect != null)
                OnCollect();
            // With COLLECT_DELAY of 0 or less the screen closes at once; with 1.5 it closes 1.5
            // seconds after the callback has run.
            if(COLLECT_DELAY > 0)
                StartCoroutine(closeCoroutine());
            else
                mScreen.Close();
        }

        void onCollectShare()
        {
            collectAndShareButtonObject.GetComponent<tk2dUIItem>().enabled = false;
            if(OnCollectShare != null)
                OnCollectShare();
            if(COLLECT_DELAY > 0)
                StartCoroutine(closeCoroutine());
            else
                mScreen.Close();
        }

        IEnumerator closeCoroutine()
        {
            yield return new WaitForSeconds(COLLECT_DELAY);
            mScreen.Close();
        }
    }
}
