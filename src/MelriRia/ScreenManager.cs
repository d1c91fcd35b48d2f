/*
 * Lazily created singleton that tracks open screens, newest first, and gives each a depth so newer
 * screens sit in front. Each Screen calls pushScreen from its Start. pushScreen also subscribes to
 * the screen's onClose, so onScreenClose can drop the screen and make the next newest the top.
 * Input blocking instantiates a blank screen prefab and is switched on and off by Chartboost pause
 * events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ScreenManager
	{
		/// <summary>
		/// The most negative z allowed, and also the fixed z for top screens.
		/// </summary>
		public readonly float MAX_Z_ORDER = -190;
		readonly float SCREEN_Z_START = -10;
		readonly float SCREEN_Z_STEP = -10;
		
		private static ScreenManager instance;
		
		private List<Screen> screens = new List<Screen>();
		private Screen blockingScreen;
		private Screen m_TopCurrentScreen;
		
		private ScreenManager() 
		{
			ChartboostSDK.Chartboost.onPause += onChartboostPause;
		}
		
		~ScreenManager() {
			ChartboostSDK.Chartboost.onPause -= onChartboostPause;
		}
		
		public static ScreenManager sharedManager()
		{
			if (instance == null) {
				instance = new ScreenManager();
			}
			return instance;
		}
		
		public bool HasOpenScreens()
		{
			return screens.Count > 0;
		}

		/// <summary>
		/// Returns true only when the top screen has a back-button listener, which then handles the
		/// press itself.
		/// </summary>
		public bool CloseTopScreenByBackButton()
		{
			if(m_TopCurrentScreen)
			{
				IBackButtonListener backButtonListener = m_TopCurrentScreen.GetComponent(typeof(IBackButtonListener)) as IBackButtonListener;
				if(backButtonListener != null)
				{
					backButtonListener.onBackButtonPress();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Places the new screen one step in front of the most forward non-top screen. With none
		/// open it gets -20; with screens at -20 and -30 it gets -40.
		/// </summary>
		public void pushScreen(Screen screen) {
			float currenLowestZ = SCREEN_Z_START;
			//go over pushed screens
			foreach(Screen currentPushed in screens) {
				if(!currentPushed.isTopScreen) {
					currenLowestZ = Mathf.Min(currenLowestZ, currentPushed.gameObject.transform.position.z);
				}
			}
			
			//current z order is lowest z we found
			float screenZOrder = currenLowestZ + SCREEN_Z_STEP;
			if(screen.isTopScreen) {
				screenZOrder = MAX_Z_ORDER;
			}
			LogManager.sharedManager.Log(string.Format("ScreenManager opnened screen{0} at z:{1}", screen.name, screenZOrder));

			// Beyond the limit the screen is clamped to MAX_Z_ORDER and shares that depth with
			// others.
			if(screenZOrder < MAX_Z_ORDER) {
				LogManager.sharedManager.LogError("ScreenManager tried to push screen off bounds, there are open screens in scene please close them");
				screenZOrder = MAX_Z_ORDER;
			}
			
			m_TopCurrentScreen = screen;
			screen.transform.localPosition = new Vector3(screen.transform.position.x, screen.transform.position.y, screenZOrder);
			// Inserting at the front keeps index 0 as the newest screen, which onScreenClose
			// relies on.
			screens.Insert(0, screen);
			screen.onClose += onScreenClose;
		}
		
		public void blockInput() {
			// Keeps at most one blocking screen at a time.
			if(blockingScreen == null) {
				GameObject blankScreen = (GameObject) Resources.Load("Prefabs/BlankScreen");
				GameObject screen = GameObject.Instantiate(blankScreen);
				blockingScreen = screen.GetComponent<Screen>();
			}
		}
		
		public void enableInput() {
			if(blockingScreen != null) {
				blockingScreen.Close();
				blockingScreen = null;
			}
		}
		
		private void onScreenClose(Screen screen) {
			screens.Remove(screen);
			
			//set top screen to previous screen
			if(screens.Count > 0) {
				m_TopCurrentScreen = screens[0];
			}
			else {
				m_TopCurrentScreen = null;
			}
		}
		
		void onChartboostPause(bool paused) {
			LogManager.sharedManager.Log("got chartboost pause:" + paused);
			if(paused) {
				blockInput();
			}
			else {
				enableInput();
			}
		}
	}
}
