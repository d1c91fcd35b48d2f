/*
 * Debug panel with three buttons that each forward a click to an optional Action for completing
 * the current, five or ten. The work itself belongs to whoever assigns those actions.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class PandaTrailDebugScript : MonoBehaviour
    {
        [SerializeField]
        private tk2dUIItem completeCurrent;
        [SerializeField]
        private tk2dUIItem completeFive;
        [SerializeField]
        private tk2dUIItem completeTen;

        public Action onCompleteCurrentClicked;
        public Action onCompleteFiveClicked;
        public Action onCompleteTenClicked;

        void Awake()
        {
            // Binds the child camera anchor to Camera.main; this requires a tk2dCameraAnchor on
            // this object or one of its children.
            GetComponentInChildren<tk2dCameraAnchor>().AnchorCamera = Camera.main;
            completeCurrent.OnClick += completeCurrentClick;
            completeFive.OnClick += completeFiveClick;
            completeTen.OnClick += completeTenClick;
        }

        /// <summary>
        /// Each of the three handlers does nothing while its action is unassigned.
        /// </summary>
        private void completeCurrentClick()
        {
            if (onCompleteCurrentClicked != null)
            {
                onCompleteCurrentClicked();
            }
        }
        private void completeFiveClick()
        {
            if (onCompleteFiveClicked != null)
            {
                onCompleteFiveClicked();
            }
        }
        private void completeTenClick()
        {
            if (onCompleteTenClicked != null)
            {
                onCompleteTenClicked();
            }
        }
    }
}
