using System;
using UnityEngine;

namespace MelriRia
{
	/**
	 * @class LockedMachinePopup
	 * 
	 * Popup used for advertising locked machines e.g in Machines Select lobby
	*/ 
    [RequireComponent(typeof(Screen))]
    public class LockedMachinePopup : MonoBehaviour
    {
        private Screen screen;
        public tk2dUIItem okButton, closeButton;
        // TextMeshPro containers for page text
        public TMPro.TextMeshPro HeaderText;       
        
        private Action onScreenClose;
        
        /**
		 * Use this method to configure Popup data
		 * @param Locked machine required access data
		*/ 
        public void configure(StageRequirements stageRequirments)
        {
            // When both a level and a balance are required, the balance text is written second and
            // is the one shown.
            if (0 < stageRequirments.requiredLevel)
            {
                HeaderText.text = "REACH LEVEL " + stageRequirments.requiredLevel.ToString();
            }

            if (0 < stageRequirments.requiredBalance)
            {
                HeaderText.text = "REACH BALANCE OF " + Tools.getNumericFormatString(stageRequirments.requiredBalance);
            }
            
            this.onScreenClose = onScreenClose;
        }

        /// <summary>
        /// Button handlers are attached in Start, so clicks before the first frame are not handled.
        /// </summary>
        void Start()
        {
            screen = GetComponent<Screen>();
            okButton.OnClick += onClose;
            closeButton.OnClick += onClose;
        }
        
		/**
		 * Close the screen
		 * Animation-Out + free-up screen resources
		*/ 
        void onClose()
        {
            // Plays the screen's close animation; nothing else runs when it completes.
            screen.Close(() =>
            {
            });
        }

        void Update()
        {
        }
    }
}
