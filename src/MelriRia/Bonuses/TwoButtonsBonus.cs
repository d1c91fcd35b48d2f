/*
 * Runs a two-button bonus round by passing the starting score and both buttons to an
 * ITwoButtonsBonusLogics component on the same object. When that component reports completion, it
 * plays a sound, closes the Screen and hands the caller finalWinAmount, which is only ever set to
 * the starting score.
 */
using UnityEngine;
using System;

namespace MelriRia.Bonuses {
    [RequireComponent(typeof(Screen))]
    public class TwoButtonsBonus : AbstractBonus {

        public AudioClip a_background;

        public tk2dUIItem leftButton;
        public tk2dUIItem rightButton;

        ITwoButtonsBonusLogics logics;

        Screen screen;
        int scoreAmount;

        Action<int> onBonusEnd;
        int finalWinAmount;

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd) {

            finalWinAmount = scoreAmount;
            this.scoreAmount = scoreAmount;
            this.onBonusEnd = onBonusEnd;

            screen = GetComponent<Screen>();

            setLogics();

            logics.startBonus();
            
        }

        private void setLogics() {

            leftButton.enabled = false;
            rightButton.enabled = false;

            // Found by interface type; with no such component attached, logics is null and setup
            // throws.
            logics = (ITwoButtonsBonusLogics) GetComponent(typeof(ITwoButtonsBonusLogics));

            logics.setup(scoreAmount, leftButton, rightButton, ()=>{
                OnBonusEnd();
            });

        }

        void OnBonusEnd() {

            SoundManager.sharedManager().crossInSpinSound();
            screen.Close(()=>{
                if(onBonusEnd != null) onBonusEnd(finalWinAmount);
            });

        }

    }

}
