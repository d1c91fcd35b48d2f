/*
 * Runs the wheel stage of the bonus and then hands off to a money-catch stage. SetupBonus must be
 * called before StartBonus, because StartBonus reads the stored result data to build the wheel.
 * StartBonus enables the spin button. A click disables it and spins through every precomputed
 * wheel result in order, then ends the wheel. The displayer calls back either to finish directly
 * or to show the catch stage. The catch stage is spawned under this object, and the wheel is
 * destroyed once its screen has slid in. Both exits close this screen and report the score amount
 * given to StartBonus.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class FortuneFrenzyBonusController : AbstractBonus
    {
        [SerializeField] private FortuneFrenzyWheelDisplayer m_WheelDisplayer;

        private System.Action m_OnComplete;
        private FortuneFrenzyBonusResultData m_BonusData;

        [SerializeField]
        private GameObject m_CatchMoneyBonus;

        private System.Action<int> m_OnBonusEnd;

        public tk2dUIItem m_SpinButton;
        private Screen m_Screen;

        private int m_ScoreAmount;

        private void Awake()
        {
            // The button stays disabled until StartBonus has set up the wheel, so a spin cannot
            // start without data.
            m_Screen = gameObject.GetComponent<Screen>();
            m_SpinButton.OnClick += onSpinClicked;
            m_SpinButton.enabled = false;
            SoundManager.sharedManager().stopSpinSound();
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            m_ScoreAmount = scoreAmount;
            // This callback is used when the wheel ends without a catch stage: it reports the
            // original score, then closes this screen.
            System.Action OnFinish = () =>
            {
                onBonusEnd(scoreAmount);
                m_Screen.Close();
            };
            m_OnBonusEnd = onBonusEnd;
            m_WheelDisplayer.SetupWheel(m_BonusData.WheelRewards, m_BonusData.MultiplierValues, OnFinish, onBonusDisplay);
            m_SpinButton.enabled = true;
        }

        public override void SetupBonus(IBonusResultData bonusResultData)
        {
            // Data of any other type is ignored, and whatever was stored earlier is kept.
            if (bonusResultData.Type == eBonusResultDataType.FRENZY_BONUS_RESULT_DATA)
            {
                m_BonusData = (FortuneFrenzyBonusResultData)bonusResultData;
            }
        }
        private void onSpinClicked()
        {
            m_SpinButton.enabled = false;
            StartCoroutine(StartAnimation());
        }

        private void onBonusDisplay(FortuneFrenzyWheelResultData wheelData)
        {
            GameObject catchMoneyGameObject = GameObject.Instantiate(m_CatchMoneyBonus);
            catchMoneyGameObject.transform.SetParent(transform, true);
            MoneyCatchController moneyCatchController = catchMoneyGameObject.GetComponent<MoneyCatchController>();
            catchMoneyGameObject.GetComponent<Screen>().onFinishSlideIn += () =>
            {
                GameObject.Destroy(m_WheelDisplayer.gameObject);
            };
            // The score passed back by the catch stage is ignored. The total reported is still the
            // amount given to StartBonus, and it is reported only after the close finishes.
            moneyCatchController.SetupBonus(wheelData.Picks, wheelData.PickResults, (score) => {
                m_Screen.Close(() =>
                {
                    m_OnBonusEnd(m_ScoreAmount);
                });
            });
        }

        private IEnumerator StartAnimation()
        {
            // Each spin runs as a nested coroutine and is awaited, so the wheel results play one
            // after another in list order.
            foreach (var wheelData in m_BonusData.WheelResultsList)
            {
                yield return StartCoroutine(m_WheelDisplayer.SpinWheel(wheelData));
            }
            m_WheelDisplayer.EndExperience(m_ScoreAmount);
        }
    }
}
