/*
 * Shows one try's amount on the board. It starts blank with the red line hidden. DrawRedLine
 * strikes out a discarded amount, and PlayScaleAnimation pulses the text twice, each pulse
 * shrinking it to 0.85 and back in 0.25 s steps, one second in all.
 */
using System;
using UnityEngine;

namespace MelriRia {
    public class MoneyCountBoardCountItem: MonoBehaviour {
        public GameObject m_amountTextObject;
        public GameObject m_redLine;
        private ITextComponent m_amountText;

        private void Awake() {
            m_amountText = (ITextComponent)m_amountTextObject.GetComponent(typeof(ITextComponent));
            m_amountText.text = String.Empty;
            m_redLine.SetActive(false);
        }

        public void SetAmountText(int amount) {
            m_amountText.text = amount.ToString();
        }

        public void DrawRedLine() {
            m_redLine.SetActive(true);
        }

        public void PlayScaleAnimation() {
            GoTweenChain chain = new GoTweenChain();
            for (int i = 0; i < 2; i++) {
                chain.append(m_amountTextObject.transform.scaleTo(0.25f, new Vector3(0.85f, 0.85f, 1)));
                chain.append(m_amountTextObject.transform.scaleTo(0.25f, Vector3.one));
            }
            chain.play();
        }
    }
}
