/*
 * Shows a big-win popup that counts the shown win up from zero to the amount over one second.
 * Construct must run before Start, because Start loads the big-win sound with the resource tag
 * stored there. Start stops the spin sound while the popup is up, and OnDestroy plays it again.
 * Collect closes the Screen component, then runs the callback given to Show.
 */
using SmartLocalization;
using Facebook.Unity;
using UnityEngine;

namespace MelriRia {
	public class RetroBigWinScreen : MonoBehaviour, IBigWinScreen {

		[SerializeField]
		private tk2dUIItem m_CollectBtn;
		[SerializeField]
		private GameObject m_WinTextObject;

		private ITextComponent m_WinText;
		private System.Action m_OnComplete;
		private string m_ResourceRequestTag;
		private float m_WinAmount;
		private float m_CurrentWin;

		void Awake()
		{
			m_WinText = m_WinTextObject.GetComponent<ITextComponent>();
		}

		void Start () {
			m_CollectBtn.OnClick += onClick;
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bigwin_sound", m_ResourceRequestTag), null);
		}

		private void OnDestroy()
		{
			SoundManager.sharedManager().playSpinSound();
		}

		public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
		{
			m_WinAmount = winAmount;
			m_ResourceRequestTag = resourceRequestTag;
		}
			
		public void Show(System.Action onClose){
			m_OnComplete = onClose;
			showWinAmount();
		}

		void onClick()			
		{
			GetComponent<Screen>().Close();
			m_OnComplete();
		}

		/// <summary>
		/// The tween sets this property by its name "Win", so renaming it breaks the count-up, and
		/// each step rewrites the label.
		/// </summary>
		public float Win
		{
			get{ return m_CurrentWin; }
			set{
				m_CurrentWin = value;
				m_WinText.text = Tools.getNumericFormatString(m_CurrentWin);
			}
		}

		private void showWinAmount(){
			Go.to(this, 1.0f, new GoTweenConfig().floatProp("Win", m_WinAmount));
		}
	}
}
