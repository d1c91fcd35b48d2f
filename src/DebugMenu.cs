/*
 * Debug overlay for a slot machine screen. Create builds it from a prefab and calls Construct,
 * which stores the spin service, player, machine GUI and skip-bonus callback. Start, which Unity
 * runs later, wires each button to a handler. Toggles pass their on/off state to a debug flag on
 * the spin service. The coin, gem and max-level buttons change the player and push the new value
 * to the machine GUI. The skip-bonus button stays hidden until SkipBonusButtonState(true) is
 * called.
 */
using UnityEngine;
using MelriRia;

public class DebugMenu : MonoBehaviour
{

	public bool enabled = true;
	public tk2dUIToggleButton scatterToggle, bonusToggle, wildToggle, mysteryBoxToggle, jackpotToggle;
	public tk2dUIToggleButton sackToggle;
	public tk2dUIToggleButton dragonToggle;
	public tk2dUIToggleButton puzzleToggle;
	public tk2dUIToggleButton sideBarToggle;
	public tk2dUIToggleButton coinRainToggle;
	public tk2dUIToggleButton genieToggle;
	public tk2dUIToggleButton matchAnyGenieToggle;
	public tk2dUIToggleButton matchAnyWildToggle;
	public tk2dUIToggleButton respinToggle;
	public tk2dUIItem moreCoinsBtn, levelUpBtn, loseCoinsBtn, skipBonus, maxLevelBtn, hideMenuBtn, moreGems;
	public tk2dUIToggleButton challengeToggle;
	public tk2dUIToggleButton luckyCallToggle;

	/// <summary>
	/// Screen closed by the skip-bonus button, which clears this field after closing it.
	/// </summary>
	public MelriRia.Screen bonusScreen;

	private IDebugSpinService spinService;
	private Player player;
	
	private GameObject buttons;
	public GameObject scrollableArea;
	public GameObject FPSCounter;

	private MachineGUI machineGUI;

	/// <summary>
	/// Callback from Construct, run on every skip-bonus press after any screen close.
	/// </summary>
	private System.Action onSkipBonusAction;

	public void SkipBonusButtonState(bool isActive){
		skipBonus.gameObject.SetActive (isActive);
	}
	
	/// <summary>
	/// When the menu is made through Create, this runs after Construct, so the handlers can rely on
	/// the stored services. Only maxLevelBtn and sackToggle are null-checked, so every other button
	/// field must be set on the prefab or this method throws.
	/// </summary>
	void Start ()
	{
		hideMenuBtn.OnClick += setMenuVisibility;

		scatterToggle.OnToggle += onScatterToggle;
		bonusToggle.OnToggle += onBonusToggle;
		wildToggle.OnToggle += onWildtoggle;
		jackpotToggle.OnToggle += onJackpotToggle;
		mysteryBoxToggle.OnToggle += onMysteryBoxToggle;
		levelUpBtn.OnDown += onLevelUpPress;
		moreCoinsBtn.OnDown += onMoreCoinsPress;
		loseCoinsBtn.OnDown += onLoseCoinsPress;
		// Skip bonus fires on release, while the coin and level buttons fire on press.
		skipBonus.OnUp += onSkipBonusPressed;
		dragonToggle.OnToggle += onDragonToggle;
		puzzleToggle.OnToggle += onPuzzleToggle;
		sideBarToggle.OnToggle += onSideBarToggle;
		coinRainToggle.OnToggle += onCoinRainToggle;
		genieToggle.OnToggle += onGenieToggle;
		matchAnyGenieToggle.OnToggle += onMatchAnyGenieToggle;
		matchAnyWildToggle.OnToggle += onMatchAnyWildToggle;
		respinToggle.OnToggle += onRespinToggle;
		challengeToggle.OnToggle += onChallengeToggle;

		// Each press adds 10 premium currency, then shows the new premium balance.
		moreGems.OnClick += 
			delegate(){
				player.addPremiumBalance(10);
				machineGUI.setPremiumBalance(player.getPremiumBalance());
		};
		
		luckyCallToggle.OnToggle += delegate(tk2dUIToggleButton _obj) {
			spinService.setLuckyCallDebug(_obj.IsOn);
		};

		
		if (maxLevelBtn != null) {
			maxLevelBtn.OnUp += onMaxLevel;
		}
		if (sackToggle != null) {
			sackToggle.OnToggle += onSackToggle;
		}
		
		// Child looked up by name; if it is missing, Find returns null and reading gameObject
		// throws.
		buttons = transform.Find("ScrollableArea_Vertical").gameObject;
	}

	void Update ()
	{
		
	}

	/// <summary>
	/// Each object is flipped on its own, so if one starts shown and the other hidden they stay
	/// opposite.
	/// </summary>
	private void setMenuVisibility(){

		scrollableArea.SetActive(!scrollableArea.activeSelf);
		FPSCounter.SetActive(!FPSCounter.activeSelf);
	}

	public void hideMenuState(bool isActive){
		hideMenuBtn.gameObject.SetActive (isActive);
	}

	/// <summary>
	/// Closes the held screen only once, because dropping the reference makes a repeat press skip
	/// the close; the callback still runs on every press if one was given.
	/// </summary>
	private void onSkipBonusPressed(){
		if (bonusScreen != null) {
			bonusScreen.Close();
			bonusScreen = null;
		} 
		if (onSkipBonusAction != null) {
			onSkipBonusAction ();
		}
	}
	
	private void onMaxLevel(){
		// Each press adds 10 levels.
		player.addLevel (10);
		machineGUI.setLevel (player.getLevel());
	}
	
	private void onMoreCoinsPress(){
		// Adds a quarter of the balance plus one, so an empty balance still gains a coin: 1000
		// gives 250 + 1 = 251, making 1251.
		player.addBalance((long)(player.getBalance() * 0.25f) + 1);
		machineGUI.setBalance (player.getBalance());
	}
	
	private void onLoseCoinsPress(){
		long newBalance = player.getBalance ();
		// Removes a tenth, rounded toward zero by the cast: 1000 loses 100, while a balance of 9
		// loses nothing.
		player.addBalance((long)(.10f * newBalance) * -1);
		machineGUI.setBalance (player.getBalance());
	}
	
	private void onLevelUpPress(){
		// Adds exactly the gap to the next level's score: if 500 is needed and the player holds
		// 320, this adds 180. The GUI is not refreshed here.
		double levelUpScore = LevelComponent.getLevelUpNeededScore(player.getLevel());
		long scoreRemainingToLevelUp = (int)levelUpScore - player.getScore();
		player.addScore (scoreRemainingToLevelUp);
	}
	
	/// <summary>
	/// This and the toggle handlers below forward the button's new IsOn state to the matching debug
	/// flag on the spin service.
	/// </summary>
	private void onJackpotToggle(tk2dUIToggleButton obj){
		spinService.setJackpotDebug(obj.IsOn);
	}
	
	private void onMysteryBoxToggle( tk2dUIToggleButton obj ) {
		spinService.setMysteryBoxDebug(obj.IsOn);
	}

	private void onWildtoggle(tk2dUIToggleButton obj){
		spinService.setWildDebug(obj.IsOn);
	}
	
	private void onBonusToggle(tk2dUIToggleButton obj){
		spinService.setBonusDebug(obj.IsOn);
	}
	
	private void onScatterToggle(tk2dUIToggleButton obj){
		spinService.setScatterDebug(obj.IsOn);
	}
	
	private void onSackToggle( tk2dUIToggleButton obj ) {
		spinService.setSackDebug(obj.IsOn);
	}
	
	private void onDragonToggle( tk2dUIToggleButton obj ) {
		spinService.setDragonDebug(obj.IsOn);
	}
	
	private void onPuzzleToggle(tk2dUIToggleButton obj){
		spinService.setPuzzleDebug(obj.IsOn);
	}
	
	private void onSideBarToggle(tk2dUIToggleButton obj){
		spinService.setSideBarDebug(obj.IsOn);
	}
	
	private void onCoinRainToggle(tk2dUIToggleButton obj){
		spinService.setCoinRainDebug(obj.IsOn);
	}
	
	private void onGenieToggle(tk2dUIToggleButton obj){
		spinService.setGenieDebug(obj.IsOn);
	}
	
	private void onMatchAnyGenieToggle(tk2dUIToggleButton obj){
		spinService.setMatchAnyGenieDebug(obj.IsOn);
	}
	
	private void onMatchAnyWildToggle(tk2dUIToggleButton obj){
		spinService.setMatchAnyWildDebug(obj.IsOn);
	}
	
	private void onRespinToggle(tk2dUIToggleButton obj){
		spinService.setRespinDebug(obj.IsOn);
	}
	
	private void onChallengeToggle(tk2dUIToggleButton obj){
		spinService.setChallengeDebug(obj.IsOn);
	}

	/// <summary>
	/// Positions and anchors the on-screen buttons, stores the services the handlers use, and
	/// returns this instance so Create can hand it back.
	/// </summary>
	public DebugMenu Construct(IDebugSpinService spinService, Player player, System.Action BonusSkip, MachineGUI machineGUI){
		// Keeps x and y and sets z from the main camera: a camera at z -10 with near clip 0.3 puts
		// the button at -8.7.
		skipBonus.gameObject.transform.position = new Vector3 (
				skipBonus.gameObject.transform.position.x,
				skipBonus.gameObject.transform.position.y,
				Camera.main.transform.position.z + Camera.main.nearClipPlane + 1);


		// Pins the hide button's parent to the main camera's upper-right corner.
		hideMenuBtn.gameObject.transform.parent.gameObject.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
		hideMenuBtn.gameObject.transform.parent.gameObject.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;
		this.spinService = spinService;
		this.player = player;
		this.machineGUI = machineGUI;
		this.onSkipBonusAction = BonusSkip;
		// Skip bonus starts hidden.
		SkipBonusButtonState (false);
		return this;
	}
	
	/// <summary>
	/// Loads the "DebugMenu" prefab for the given request tag, instantiates it, and returns its
	/// DebugMenu component after Construct.
	/// </summary>
	public static DebugMenu Create(IDebugSpinService spinService, Player player, System.Action BonusSkip, string resourceRequestTag, MachineGUI machineGUI){
		GameObject prefab = ResourceManager.sharedManager.LoadPrefab ("DebugMenu", resourceRequestTag);
		GameObject debugMenuObj = GameObject.Instantiate<GameObject> (prefab);
		DebugMenu debugMenu = debugMenuObj.GetComponent<DebugMenu> ();
		return debugMenu.Construct(spinService, player, BonusSkip, machineGUI);
	}
}
