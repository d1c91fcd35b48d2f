/*
 * Runs a multi-stage bonus mini-game: a lion head spits coins (gems on the mega stage) into a jar,
 * the player picks one of three count guesses, and won rounds pay out into a score bar. StartBonus
 * builds the win list, initGame wires jar callbacks and buttons and fixes in advance which stages
 * win, and startGame launches the first executeLevel coroutine. Each stage then runs executeLevel,
 * a button press, onGuess, and onLevelComplete, which either starts the next stage or ends the
 * bonus; on a win, onLevelComplete is only reached through the last payout coin's tween callback.
 * e_CurrentLevel, o_Currentjar, o_CoinGameObjects and the per-round counts are shared by all of
 * these steps, so each stage must finish before the next one reuses them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses {

    /// <summary>
    /// startGame fetches this Screen component, and BonusEnd closes it when the last stage is done.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class MoneyJar : AbstractBonus {

        /// <summary>
        /// Covers stages one, two, three and mega; o_WinningRounds has one slot per stage.
        /// </summary>
        private const int k_NumberOfLevels = 4;
        /// <summary>
        /// Three guess buttons, so generateButtonResultsFromActualCoinAmount must produce three
        /// distinct values.
        /// </summary>
        private const int k_NumberOfSelectionButtons = 3;

        //Minimum amount of coins won
        private const int k_MinNumWin = 50;

        public AudioClip coinHitJarSound;
        public AudioClip coinHitCoinSound;
        public AudioClip coinWinSound;
        public AudioClip JarDraggingSound;
        public AudioClip correctAnswer;
        public AudioClip wrongAnswer;
        public AudioClip torchesBurn;
        public AudioClip backgroundTune;
        public AudioClip lionRoar;
        public AudioClip megaStagePassageTune;
        public AudioClip megaJarWin;

        public GameObject o_jar1;
        public GameObject o_jar2;
        public GameObject o_jar3;
        public GameObject o_megaJar;
        public GameObject o_BackGround;
        public GameObject o_LionHead;
        public GameObject o_coinSpawningPoint;
        public GameObject o_questionBar;

        public GameObject o_BronzeCoinPref;
        public GameObject o_SilverCoinPref;
        public GameObject o_GoldCoinPref;
        public GameObject o_DiamondPref;
        public GameObject o_RubyPref;
        public GameObject o_EmeraldPref;
        public GameObject o_SaphirPref;
        public GameObject o_AmethystPref;

	    public GameObject o_BG_1;
        public GameObject o_BG_2;
        public GameObject o_BG_3;
        public GameObject o_BG_MEGA;
	
	    public GameObject o_LeftEyeParticle;
        public GameObject o_rightEyeParticle;

	    public GameObject o_Vanim;
        public GameObject o_Xanim;

        public tk2dTextMesh o_TotalScoreText;
        public tk2dTextMesh o_RoundScoreText;

        public tk2dTextMesh o_option_1_text;
        public tk2dTextMesh o_option_2_text;
        public tk2dTextMesh o_option_3_text;

        public tk2dButton o_option_1_btn;
        public tk2dButton o_option_2_btn;
        public tk2dButton o_option_3_btn;

        /// <summary>
        /// a_dragSource is shared by moveJarToCenter and moveJarOutFromView: each starts the looped
        /// drag sound and stops it when its own tween completes.
        /// </summary>
        private AudioSource a_BGSource;
	    private AudioSource a_dragSource;
        private AudioSource a_coinPayoutSource;
	    private AudioSource a_tourchSound;


        private GameObject o_Currentjar;
        private Vector3 o_questionBarHiddenPosition;
        private Vector3 o_questionBarVisiblePosition;

        private Action<int> onBonusCompletion;

        /// <summary>
        /// Also serves as the index into o_WinningRounds, since one..mega cast to int give 0..3.
        /// </summary>
        private eLevel e_CurrentLevel;

        private int n_numberOfWinningRounds;

        /// <summary>
        /// True only when the result list has four entries, so the mega stage is played only when
        /// every stage wins.
        /// </summary>
        private bool f_isMegaWinWillBeReached;

        /// <summary>
        /// Entries are consumed from the front, one per won stage, by getCurrentLevelCoinAmount.
        /// </summary>
        private List<BonusResultEntry> o_WinResult = new List<BonusResultEntry>();
        /// <summary>
        /// Holds every coin or gem spawned in the current stage, in spawn order; it is cleared
        /// between stages, so its count equals n_ActualNumberOfCoinsThisRound during payout.
        /// </summary>
        private List<GameObject> o_CoinGameObjects = new List<GameObject>();
        private System.Random o_random = new System.Random();

        /// <summary>
        /// These numbers are not summed anywhere here; the player guesses the number of objects,
        /// not their value.
        /// </summary>
        private enum eCoin { bronze = 1, silver = 5, gold = 10 };

        private enum eLevel { one, two, three, mega, end };

        private enum eGem { Ruby = 1, Saphir = 2, Emerald = 3, Amethyst = 4, Diamond = 5 };

        private Vector3 o_centerOfView;
        private Vector3 o_finalJarPosition;

        /// <summary>
        /// Two bounds serve both the coin count formula and the random amount of lost stages.
        /// </summary>
        private int n_lowerBoundNumberOfCoins = 50;
        private int n_higherBoundNumberOfCoins = 100;
        /// <summary>
        /// Filled once by decideWhichRoundWillBeWon and read again on each button press.
        /// </summary>
        private bool[] o_WinningRounds = new bool[k_NumberOfLevels];

        void Start()
        {
        }

        private int n_TotalScore;
        private int n_ActualNumberOfCoinsThisRound;
        /// <summary>
        /// The prize of the stage; for a lost stage it is a random amount that is never paid.
        /// </summary>
        private int n_ActualWinThisRound;

        private int n_NumberOfWinningStages;

        /// <summary>
        /// The order of the two calls matters: initGame reads o_WinResult.Count to decide winning
        /// stages before startGame begins consuming entries. The callback later receives
        /// finalWinAmount, which is the scoreAmount passed in here.
        /// </summary>
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            finalWinAmount = scoreAmount;
            n_TotalScore = scoreAmount;
            // The length of this list sets how many stages win and whether mega is reached; each
            // entry's value is the prize of one won stage.
            o_WinResult = new LimitedLengthBonusResultsGeneratorWithCompletionReward().GenerateBonusResults(scoreAmount, 3, k_MinNumWin);
            onBonusCompletion = onBonusEnd;

            initGame();
            startGame();
        }

	    private Screen o_Screen;

	    private void initGame() {

            // Every jar reports coin contact to the same handler, which freezes the coin that
            // touched it.
            o_jar1.GetComponentInChildren<Jar>().onCoinHit = coinCollisionWithJar;
            o_jar2.GetComponentInChildren<Jar>().onCoinHit = coinCollisionWithJar;
            o_jar3.GetComponentInChildren<Jar>().onCoinHit = coinCollisionWithJar;
            o_megaJar.GetComponentInChildren<Jar>().onCoinHit = coinCollisionWithJar;

		    n_NumberOfWinningStages = o_WinResult.Count;

		    // Must run after n_NumberOfWinningStages is set, since the count picks the branch.
		    decideWhichRoundWillBeWon();

            o_option_1_btn.ButtonPressedEvent += OnButtonClick;
            o_option_2_btn.ButtonPressedEvent += OnButtonClick;
            o_option_3_btn.ButtonPressedEvent += OnButtonClick;
            // Buttons start disabled and the flag starts false, so presses are ignored until
            // executeLevel enables them.
            disableButtons();

		    o_centerOfView = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0.5f,0));
		    // Mirrors jar1 across the screen center so jars leave on the opposite side: with jar1
		    // at x = -10 and center at 0, the exit x is -10 + 10*2 = 10.
		    o_finalJarPosition = new Vector3(o_jar1.transform.position.x + System.Math.Abs(o_centerOfView.x - o_jar1.transform.position.x)*2,
										     o_jar1.transform.position.y,
										     o_jar1.transform.position.z);

		    n_numberOfWinningRounds = o_WinResult.Count;

		    f_isMegaWinWillBeReached = (n_numberOfWinningRounds == 4)?true:false;

		    moveStaticElementsToProperPosition();
        }

	    private bool f_isBtnsEnabled;

	    private int finalWinAmount;
         
        /// <summary>
        /// Making the body kinematic stops physics from moving the coin, so coins settle where they
        /// land in the jar.
        /// </summary>
        private void coinCollisionWithJar(GameObject coin)
        {
            SoundManager.sharedManager().playEffect(coinHitJarSound);
		    Rigidbody2D rigidbody = coin.GetComponentInChildren< Rigidbody2D>();
		    rigidbody.isKinematic = true;
        }

        private void coinCollisionWithCoin(GameObject coin)
        {
		    // On the mega stage the clink plays only when a random draw is divisible by three,
		    // about one hit in three.
		    if(e_CurrentLevel == eLevel.mega){
			    if(o_random.Next()%3 == 0){
		            SoundManager.sharedManager().playEffect(coinHitCoinSound);
			    }
		    }else{
			    SoundManager.sharedManager().playEffect(coinHitCoinSound);
		    }
        }

	    private void decideWhichRoundWillBeWon(){

		    // With four entries all stages, mega included, are won.
		    if(n_NumberOfWinningStages == 4){

                for (int i=0; i<k_NumberOfLevels; i++) {
				    o_WinningRounds[i] = true;
			    }
		    } else if(n_NumberOfWinningStages == 1){
			    // With one entry, a random stage among the first three (index 0 to 2) wins; mega
			    // is never picked because the modulus is three.
			    int winningPositionStage1 = o_random.Next()%3;
                for (int i=0; i<k_NumberOfLevels; i++) {
				    if(i == winningPositionStage1){
					    o_WinningRounds[i] = true;
				    } else {
					    o_WinningRounds[i] = false;
				    }
			    }
		    } else {
			    // Two results: one of the first three stages is lost; three results: all of the
			    // first three are won. Mega is lost either way.
			    int lossPositionOfTheFiveth = (n_NumberOfWinningStages == 3) ? -1 : o_random.Next()%3;
			    for(int i =0; i < k_NumberOfLevels-1; i++){
				    if(i == lossPositionOfTheFiveth){
					    o_WinningRounds[i] = false;
				    } else {
					    o_WinningRounds[i] = true;
				    }
			    }
			    // Mega is lost here, and getNextLevel never reaches it anyway because
			    // f_isMegaWinWillBeReached is false.
			    o_WinningRounds[3] = false;
		    }
	    }

        private void startGame()
        {
		    SoundManager.sharedManager().crossInBackgroundMusic(backgroundTune);

		    o_Screen = GetComponent<Screen>();
            StartCoroutine(executeLevel(eLevel.one));
        }

        /// <summary>
        /// One stage: the jar slides to center over 3 seconds while the coroutine waits the same
        /// time, coins are spat, then guesses are shown. setButtonValues must follow
        /// spitCoinsFromLionMouth because that call sets n_ActualNumberOfCoinsThisRound.
        /// </summary>
        private IEnumerator executeLevel(eLevel level)
        {
		    loadNextLevel(level);
		    moveJarToCenter(o_Currentjar);
		    yield return new WaitForSeconds(3);
		    // For a won stage this pops the next prize from o_WinResult.
		    n_ActualWinThisRound = getCurrentLevelCoinAmount();
		    yield return StartCoroutine(spitCoinsFromLionMouth(n_ActualWinThisRound));
		    yield return new WaitForSeconds(1);
		    setButtonValues(n_ActualNumberOfCoinsThisRound);

            moveScoreBar(inView: true);
            // The bar tween lasts 3 seconds; buttons are enabled 2.5 seconds in, near the end of
            // its slide.
            yield return new WaitForSeconds(2.5f);
		    enableButtons();
		    yield return new WaitForSeconds(1);
            // Freezes all coins one second after the buttons are enabled, including any that have
            // not yet touched the jar.
            disableCoinsMovement();
        }

        private void disableCoinsMovement(){
            foreach (GameObject obj in o_CoinGameObjects){
			    Rigidbody2D rigidbody = obj.GetComponentInChildren<Rigidbody2D>();
			    rigidbody.isKinematic = true;
            }
        }

	    private void enableCoinsMovement(){
		    foreach (GameObject obj in o_CoinGameObjects){
			    Rigidbody2D rigidbody = obj.GetComponentInChildren< Rigidbody2D>();
			    rigidbody.isKinematic = false;
		    }
	    }

        private void setButtonValues(int numberOfCoins)
        {
           List<int> results = generateButtonResultsFromActualCoinAmount(numberOfCoins);

		    o_option_1_text.text = results[0].ToString();
		    o_option_2_text.text = results[1].ToString();
		    o_option_3_text.text = results[2].ToString();
        }

	    /// <summary>
	    /// Draws three distinct integers from floor(0.75n) to floor(1.25n) inclusive, retrying on
	    /// duplicates: for n = 60 the values come from 45..75.
	    /// </summary>
	    private List<int> generateButtonResultsFromActualCoinAmount(int numberOfCoins){

		    List<int> results = new List<int>(k_NumberOfSelectionButtons);

		    int floorLimt = (int)System.Math.Floor((double)(numberOfCoins*0.75f));
		    int ceilLimit = (int)System.Math.Floor((double)(numberOfCoins*1.25f));

		    for(int m = 0; m < k_NumberOfSelectionButtons; m++){
			    bool state = false;
			    while(state == false){
				    // Random.Next's upper bound is exclusive, hence the +1 to include ceilLimit.
				    int tmpValue = o_random.Next(floorLimt, ceilLimit+1);
				    if(!results.Contains(tmpValue)){
					    results.Add(tmpValue);
					    state = true;
				    }
			    }
		    }
		    return results;
	    }

        /// <summary>
        /// Which button was pressed is not inspected; the result comes only from o_WinningRounds
        /// for the current stage. The flag check ignores any press after the first until buttons
        /// are enabled again.
        /// </summary>
        private void OnButtonClick(tk2dButton btn)
        {
		    if(f_isBtnsEnabled){
			    disableButtons();
			    if(o_WinningRounds[(int)e_CurrentLevel] == true){
				    StartCoroutine(onGuess(true));
			    } else {
				    StartCoroutine(onGuess(false));
			    }
		    }
        }

	    private IEnumerator onGuess(bool isWinAnimation){

		    GameObject o_animationObject = (isWinAnimation == true)?o_Vanim:o_Xanim;
		    o_animationObject.SetActive(true);
		    animateGuess(o_animationObject);

		    AudioClip answerTune = (isWinAnimation == true)?correctAnswer:wrongAnswer;

		    // On mega the answer sound is always megaJarWin, regardless of the guess result.
		    if(e_CurrentLevel == eLevel.mega){
			    answerTune = megaJarWin;
		    }
		    SoundManager.sharedManager().playEffect(answerTune);

		    yield return new WaitForSeconds(0.5f);
            moveScoreBar(inView: false);

            yield return new WaitForSeconds(1);
		    o_animationObject.SetActive(false);

		    if(isWinAnimation == true){
                
                // Gems carry particle systems that are stopped before they fly back to the lion.
                if(e_CurrentLevel == eLevel.mega){
			        tornOffParticlesOnGems();		
                }

                // On a win the stage does not advance here: the payout coroutine tweens each coin,
                // and the last coin's tween completion calls onLevelComplete(true).
                StartCoroutine(putCoinsFromJarToBalance());
                yield return new WaitForSeconds(0.3f);
			    // The looped payout sound starts 0.3 seconds after the payout, and
			    // onLastCoinEnteredLionMouth stops it.
			    a_coinPayoutSource = SoundManager.sharedManager().PlayEffectLooped(coinWinSound);
		    }
		    else
		    {
                // Reparenting the coins to the jar makes them slide out with it in
                // moveJarOutFromView on a lost stage.
                foreach (var coin in o_CoinGameObjects) {
                    coin.transform.parent = o_Currentjar.transform;
                }

			    StartCoroutine(onLevelComplete(false));
		    }
	    }

	    private void tornOffParticlesOnGems(){
		    foreach(GameObject obj in o_CoinGameObjects){
                obj.GetComponentInChildren<ParticleSystem>().Stop();
		    }
	    }

        /// <summary>
        /// For a non-final stage, the jar leaves, the prize moves into the total if won, the coins
        /// are destroyed and the next stage starts. For the last stage there is no jar exit; after
        /// the same bookkeeping BonusEnd runs.
        /// </summary>
        private IEnumerator onLevelComplete(bool isWinningRound)
        {
		    eLevel nextLevel = getNextLevel();

		    if(nextLevel != eLevel.end){
			    moveJarOutFromView(o_Currentjar);
			    yield return new WaitForSeconds(1.5f);

			    if(isWinningRound == true){
				    updateScoreBar();
			    }
			    yield return new WaitForSeconds(1.5f);

			    // Destroying the coins and clearing the list keeps the next stage's payout indices
			    // pointing at its own coins only.
			    for(int i=0; i<o_CoinGameObjects.Count; i++){
				    Destroy(o_CoinGameObjects[i]);
			    }
			    o_CoinGameObjects.Clear();


			    StartCoroutine(executeLevel(nextLevel));
		    } else {

			    yield return new WaitForSeconds(1.5f);
			    if(isWinningRound == true){
				    updateScoreBar();
			    }
			    yield return new WaitForSeconds(1f);

			    for(int i=0; i<o_CoinGameObjects.Count; i++){
				    Destroy(o_CoinGameObjects[i]);
			    }
			    o_CoinGameObjects .Clear();

			    BonusEnd();
		    }
        }

	    private void updateScoreBar(){
		    // Both texts must hold integers; the round score is added to the total and reset to
		    // "0" for the next payout.
		    o_TotalScoreText.text = (int.Parse(o_TotalScoreText.text) + int.Parse(o_RoundScoreText.text)).ToString();
		    o_RoundScoreText.text = "0";
	    }

        private eLevel getNextLevel()
        {
		    eLevel nextLevel;

		    switch (e_CurrentLevel){
		    case eLevel.one:
			    nextLevel = eLevel.two;
			    break;
		    case eLevel.two:
			    nextLevel = eLevel.three;
			    break;
		    case eLevel.three:
			    // Mega follows stage three only when all four stages were set to win.
			    if(f_isMegaWinWillBeReached == true){
				    nextLevel = eLevel.mega;
			    } else {
				    nextLevel = eLevel.end;
			    }
			    break;
		    case eLevel.mega:
			    nextLevel = eLevel.end;
			    break;
		    default:
			    nextLevel = eLevel.end;
			    break;
		    }
		    return nextLevel;
        }

	    /// <summary>
	    /// Pays the stage prize out over 2 seconds (3 on mega), one coin per tick, counting the
	    /// round score up in steps. With a win of 300 and 61 coins, each of the first 60 coins adds
	    /// 300/60 = 5, and the last coin writes exactly 300.
	    /// </summary>
	    private IEnumerator putCoinsFromJarToBalance(){

            float totalTimeForCoinsMovemet = ((e_CurrentLevel == eLevel.mega)?3:2);
            float tick = totalTimeForCoinsMovemet/n_ActualNumberOfCoinsThisRound;

            // Integer division by the number of coins before the last, since the last coin sets
            // the final value directly.
            int balanceTickPerCoin = n_ActualWinThisRound/(n_ActualNumberOfCoinsThisRound-1);
            int numberOfTicksPerAddition = 1;

            // When the prize is smaller than the coin count less one, the step is 0; instead 1 is
            // added every ceil(coins/prize) coins. With a prize of 40 and 80 coins, 1/0.5 = 2, so
            // 1 is added on every second coin and the last coin writes 40.
            if(balanceTickPerCoin == 0){
                float balanceTick = (float)n_ActualWinThisRound/(float)n_ActualNumberOfCoinsThisRound;
                numberOfTicksPerAddition = (int)System.Math.Ceiling((double)(1/balanceTick));
                int totalBalanceAfterTicks = n_ActualNumberOfCoinsThisRound / numberOfTicksPerAddition;
                balanceTickPerCoin = 1;
            }

            int tickInterval = 0;

            for (int i=0; i<n_ActualNumberOfCoinsThisRound; i++) {
                // Coins are taken from the end of the list, so the most recently spawned coin
                // leaves first.
                moveCoinFromJarToScoreBar(o_CoinGameObjects[o_CoinGameObjects.Count-1-i], (i == n_ActualNumberOfCoinsThisRound-1));
                yield return new WaitForSeconds(tick);

                tickInterval++;

                // Without this overwrite, rounding in the per-coin step would leave the round
                // score short of the actual prize.
                if(i != n_ActualNumberOfCoinsThisRound-1){
                    if(tickInterval == numberOfTicksPerAddition){
                        o_RoundScoreText.text = (int.Parse(o_RoundScoreText.text) + balanceTickPerCoin).ToString();
                        tickInterval = 0;
                    }
                }else{
                    o_RoundScoreText.text = n_ActualWinThisRound.ToString();
                }
            }
	    }

        /// <summary>
        /// Builds a two-tween chain: a fast ExpoIn move to the jar's x at a random height, then an
        /// ExpoOut move into the spawn point at the lion's mouth. Only the last coin's second tween
        /// carries the callback that completes the stage.
        /// </summary>
        private void moveCoinFromJarToScoreBar(GameObject coin, bool isLastCoin)
        {
            GoTweenChain chainTween = new GoTweenChain();
            // The height range runs from the coin's current y to the spawn point lowered by the
            // full height of the lion head sprite, twice its extents.
            float lowerHeightLimit = o_coinSpawningPoint.transform.position.y - (o_LionHead.GetComponentInChildren<SpriteRenderer>().bounds.extents.y * 2); 
            float upperHeightLimit = coin.transform.position.y;

            Vector3 coinFirstPosition = new Vector3(o_Currentjar.transform.position.x,
                                                    o_random.Next((int)upperHeightLimit, (int)lowerHeightLimit),
                                                    coin.transform.position.z);

            GoTweenConfig firstTweenConfig = new GoTweenConfig();

            firstTweenConfig.setEaseType(GoEaseType.ExpoIn);

            PositionTweenProperty firstTweenProperty = new PositionTweenProperty(coinFirstPosition);
            firstTweenConfig.addTweenProperty(firstTweenProperty);

            GoTween firstTween = new GoTween(coin.transform, 0.2f, firstTweenConfig);
            chainTween.append(firstTween);

            Vector3 coinSecondPosition = o_coinSpawningPoint.transform.position;

            GoTweenConfig secondTweenConfig = new GoTweenConfig();

            secondTweenConfig.setEaseType(GoEaseType.ExpoOut);
            PositionTweenProperty secondTweenProperty = new PositionTweenProperty(coinSecondPosition);
            secondTweenConfig.addTweenProperty(secondTweenProperty);

            GoTween secondTween;

            if(isLastCoin){
                secondTween = new GoTween(coin.transform, 0.3f, secondTweenConfig, (c) => { onLastCoinEnteredLionMouth();});
            }else{
                secondTween = new GoTween(coin.transform, 0.3f, secondTweenConfig);
            }

            chainTween.append(secondTween);
            chainTween.play();
        }

        void onLastCoinEnteredLionMouth()
        {
		    SoundManager.sharedManager().StopEffectLooped(a_coinPayoutSource);
            StartCoroutine(onLevelComplete(true));
        }

	    private void animateGuess(GameObject animationObject){
		    // The check or cross animation is placed at the jar and moved 3.8 units along z so it
		    // is drawn in front of the jar.
		    animationObject.transform.position = new Vector3(o_Currentjar.transform.position.x,
															 o_Currentjar.transform.position.y,
															 o_Currentjar.transform.position.z - 3.8f);

		    tk2dSpriteAnimator animator = animationObject.GetComponentInChildren<tk2dSpriteAnimator>();
		    animator.Play();
	    }

	    /// <summary>
	    /// The flag and the component states are set together; OnButtonClick checks the flag, not
	    /// the components.
	    /// </summary>
	    private void enableButtons(){
		    f_isBtnsEnabled = true;
		    o_option_1_btn.enabled = true;
		    o_option_2_btn.enabled = true;
		    o_option_3_btn.enabled = true;
	    }

	    private void disableButtons(){
		    f_isBtnsEnabled = false;
		    o_option_1_btn.enabled = false;
		    o_option_2_btn.enabled = false;
		    o_option_3_btn.enabled = false;
	    }

        /// <summary>
        /// Spawns the stage's coins (gems on mega) at the spawn point, spread evenly over 3
        /// seconds: with 75 objects, one appears every 0.04 seconds. The count comes from the
        /// prize, and it also sets n_ActualNumberOfCoinsThisRound, which the guesses and the payout
        /// rely on.
        /// </summary>
        private IEnumerator spitCoinsFromLionMouth(int amountOfGoldToSpit)
        {
        List<eGem> gems = new List<eGem>();
		    List<eCoin> coins = new List<eCoin>();
		    int numberOfElements = 0;
		    n_ActualNumberOfCoinsThisRound = getTheActualNumberOfCoinsToGenerate(amountOfGoldToSpit);

		    SoundManager.sharedManager().playEffect(lionRoar);

		    if(e_CurrentLevel != eLevel.mega){
			    coins = createNumberOfCoins(n_ActualNumberOfCoinsThisRound);
			    numberOfElements = coins.Count;
		    }else{
			    gems = createNumberOfGems(n_ActualNumberOfCoinsThisRound);
			    numberOfElements = gems.Count;
		    }
		    float totalSpittingTime = 3;
		    float tickDelay = totalSpittingTime/numberOfElements;

		    for(int i=0; i < numberOfElements; i++){
                if(e_CurrentLevel != eLevel.mega){
                    createCoin(coins[i]);
                }else{
                    createGem(gems[i]);
                }

			    yield return new WaitForSeconds(tickDelay);
		    }
	    }

	    private int getTheActualNumberOfCoinsToGenerate(int amountOfGoldToSpit){

		    // Scales the count by how large the total is relative to the generator's score range
		    // and by the stage's share of the total. If the first weight is 0.5 and the stage
		    // holds half the total, weightByWin is 0.25 and the count is 50 + (int)(0.25 * 50 * 2)
		    // = 75.
		    float weightByMaximalScore = (float)(n_TotalScore - BonusScoreGenerator.MIN_SCORE_MULTIPLYIER) / (float)(BonusScoreGenerator.MAX_SCORE_MULTIPLYIER - BonusScoreGenerator.MIN_SCORE_MULTIPLYIER);
		    float weightByWin = (float)(weightByMaximalScore * amountOfGoldToSpit)/n_TotalScore;
		    int numberOfCoinsToSpit = n_lowerBoundNumberOfCoins + (int)(weightByWin*(n_higherBoundNumberOfCoins-n_lowerBoundNumberOfCoins)*2); 

		    return numberOfCoinsToSpit;
	    }

	    private void createCoin(eCoin coinType){

		    GameObject coinToCreate;
		    switch(coinType){
		    case eCoin.bronze:
			    coinToCreate = o_BronzeCoinPref;
			    break;
		    case eCoin.silver:
			    coinToCreate = o_SilverCoinPref;
			    break;
		    case eCoin.gold:
			    coinToCreate = o_GoldCoinPref;
			    break;
		    default:
			    coinToCreate = o_BronzeCoinPref;
			    break;
		    }

		    GameObject coinCreated = Instantiate(coinToCreate) as GameObject;
            o_CoinGameObjects.Add(coinCreated);

            // Each spawned object reports coin-on-coin hits to coinCollisionWithCoin for its
            // sound.
            coinCreated.GetComponent<LionCoin>().onCoinHit += coinCollisionWithCoin;
		    coinCreated.transform.position = o_coinSpawningPoint.transform.position;

		    addForceToCoinGeneration(coinCreated);
	    }

	    private void createGem(eGem gemType){

		    GameObject gemToCreate;
		    switch(gemType){
		    case eGem.Amethyst:
			    gemToCreate = o_AmethystPref;
			    break;
		    case eGem.Diamond:
			    gemToCreate = o_DiamondPref;
			    break;
		    case eGem.Emerald:
			    gemToCreate = o_EmeraldPref;
			    break;
		    case eGem.Ruby:
			    gemToCreate = o_RubyPref;
			    break;
		    case eGem.Saphir:
			    gemToCreate = o_SaphirPref;
			    break;
		    default:
			    gemToCreate = o_DiamondPref;
			    break;
		    }

		    GameObject gemCreated = Instantiate(gemToCreate) as GameObject;
		    o_CoinGameObjects.Add(gemCreated);

		    gemCreated.GetComponent<LionCoin>().onCoinHit += coinCollisionWithCoin;
		    gemCreated.transform.position = o_coinSpawningPoint.transform.position;

		    addForceToCoinGeneration(gemCreated);
	    }

	    private void addForceToCoinGeneration(GameObject coin){

		    int forceForX = 0;
		    int forceForY = 0;

		    // Gives each spawned object one of three pushes: right and down, left and slightly
		    // down, or none.
		    switch(o_random.Next()%3){
		    case 0:
			    forceForX = 20;
			    forceForY = -20;
			    break;
		    case 1:
			    forceForX = -20;
			    forceForY = -10;
			    break;
		    case 2:
			    forceForX = 0;
			    forceForY = 0;
			    break;
		    default:
			    break;
		    }

		    Rigidbody2D coinRigitBody = coin.GetComponentInChildren<Rigidbody2D>();
		    coinRigitBody.AddForce(new Vector2(forceForX, forceForY)); 
	    }

        private List<eCoin> createNumberOfCoins(int amountOfGoldToSpit){
		    List<eCoin> coins = new List<eCoin>();
		    for(int m = 0; m < amountOfGoldToSpit; m++){
			    eCoin coinType;
			    // A draw of 0 to 9 gives bronze about 50% of the time, silver 30% and gold 20%.
			    switch(o_random.Next()%10){
			    case 0:
			    case 1:
			    case 2:
			    case 3:
			    case 4:
				    coinType = eCoin.bronze;
				    break;
			    case 5:
			    case 6:
			    case 7:
				    coinType = eCoin.silver;
				    break;
			    case 8:
			    case 9:
				    coinType = eCoin.gold;
				    break;
			    default:
				    coinType = eCoin.bronze;
				    break;
			    }
			    coins.Add(coinType);
		    }
		    return coins;
        }

	    private List<eGem> createNumberOfGems(int amountOfGoldToSpit){

		    List<eGem> gems = new List<eGem>();
		    for(int m = 0; m < amountOfGoldToSpit; m++){
			    eGem gemType;
			    // Each of the five gems has an equal chance.
			    switch(o_random.Next()%5){
			    case 0:
				    gemType = eGem.Ruby;
				    break;
			    case 1:
				    gemType = eGem.Saphir;
				    break;
			    case 2:
				    gemType = eGem.Emerald;
				    break;
			    case 3:
				    gemType = eGem.Amethyst;
				    break;
			    case 4:
				    gemType = eGem.Diamond;
				    break;
			    default:
				    gemType = eGem.Diamond;
				    break;
			    }
			    gems.Add(gemType);
		    }
		    return gems;
	    }

	    private int getCurrentLevelCoinAmount(){

            int numberOfCoins = 0;
		    // Won stages take their prize from the front of o_WinResult. Lost stages get a random
		    // amount: 50 + a value from 50 to 100, so 100 to 150.
		    if(o_WinningRounds[(int)e_CurrentLevel]){
                BonusResultEntry tmpBonusEntry = o_WinResult[0];
                o_WinResult.RemoveAt(0);
                numberOfCoins = (int)tmpBonusEntry.EntryValue;
        }
		    else
		    {
                numberOfCoins = n_lowerBoundNumberOfCoins + o_random.Next(n_lowerBoundNumberOfCoins,n_higherBoundNumberOfCoins+1);
            }
		    return numberOfCoins;
	    }

	    private void moveStaticElementsToProperPosition(){
		    // The bar's starting local position is treated as its hidden position.
		    o_questionBarHiddenPosition = o_questionBar.transform.localPosition;
		    // The visible y is the screen center converted into the bar parent's local space,
		    // raised by 0.8 of the bar renderer's half-height.
		    o_questionBarVisiblePosition = new Vector3(o_questionBarHiddenPosition.x,
				    				      		       o_questionBar.transform.parent.InverseTransformPoint(0,o_centerOfView.y,0).y + o_questionBar.GetComponent<Renderer>().bounds.extents.y*0.8f,
													       o_questionBarHiddenPosition.z);
	    }

	    private void loadNextLevel(eLevel level){

		    // Setting e_CurrentLevel here is what later steps read to choose coins or gems, the
		    // answer sound and the payout time.
		    e_CurrentLevel = level;
            switch (level){
		    case eLevel.one:
			    o_Currentjar = o_jar1;
			    break;
		    case eLevel.two:
			    o_Currentjar = o_jar2;
			    changeBGs(o_BG_1, o_BG_2);
			    break;
		    case eLevel.three:
			    o_Currentjar = o_jar3;
			    changeBGs(o_BG_2, o_BG_3);
			    break;
		    case eLevel.mega:
			    o_Currentjar = o_megaJar;
			    changeBGs(o_BG_3, o_BG_MEGA);
			    // Only the mega stage gets the passage tune and the lion's eye particles.
			    addSpecialEffectsOnMegaStage();
			    break;
		    default:
			    o_Currentjar = o_jar1;
			    break;
		    }
	    }

	    private void addSpecialEffectsOnMegaStage(){
		    SoundManager.sharedManager().playEffect(megaStagePassageTune);

		    o_LeftEyeParticle.GetComponent<ParticleSystem>().Play();
		    o_rightEyeParticle.GetComponent<ParticleSystem>().Play();
	    }

	    /// <summary>
	    /// Places the incoming background over the outgoing one and makes it transparent. The tween
	    /// targets differ only in alpha, +1 for the incoming and -1 for the outgoing, so the two
	    /// cross-fade over 2 seconds. The old background is deactivated when its fade completes.
	    /// </summary>
	    private void changeBGs(GameObject from, GameObject to){
		    to.transform.position = from.transform.position;
		    to.transform.GetComponent< Renderer>().material.color = new Color(to.transform.GetComponent<Renderer>().material.color.r,
																		      to.transform.GetComponent<Renderer>().material.color.g,
																		      to.transform.GetComponent<Renderer>().material.color.b,
																		      0);

		    Color storedColorTo = new Color(0f, 0f, 0f, 1f);
		    Color storedColorFrom = new Color(0f, 0f, 0f, -1f);

		    GoTweenConfig tweenToConfig = new GoTweenConfig();
		    tweenToConfig.setEaseType(GoEaseType.Linear);
		    ColorTweenProperty tweenPropertyTo = new ColorTweenProperty("color", storedColorTo, true);
		    tweenToConfig.addTweenProperty(tweenPropertyTo);

		    GoTween tweenTo = new GoTween(to.transform.GetComponent<Renderer>().material, 2f, tweenToConfig);
		    Go.addTween(tweenTo); 

		    GoTweenConfig tweenFromConfig = new GoTweenConfig();
		    tweenFromConfig.setEaseType(GoEaseType.Linear);
		    ColorTweenProperty tweenPropertyFrom = new ColorTweenProperty("color", storedColorFrom, true);
		    tweenFromConfig.addTweenProperty(tweenPropertyFrom);

		    GoTween tweenFrom = new GoTween(from.transform.GetComponent<Renderer>().material, 2f, tweenFromConfig, c => { from.SetActive(false); });
		    Go.addTween(tweenFrom); 
	    }

        private void BonusEnd()
        {
            SoundManager.sharedManager().crossInSpinSound();
            StopCoroutine(executeLevel(eLevel.end));
            o_Screen.Close();
            // The completion callback receives the score passed to StartBonus, not the sum shown
            // on the score bar.
            onBonusCompletion(finalWinAmount);
        }

	    private void moveJarToCenter(GameObject jar)
	    {
		    a_dragSource = SoundManager.sharedManager().PlayEffectLooped(JarDraggingSound);
		    // Only x changes: the view center is converted into the jar parent's local space, and
		    // local y and z are kept.
		    Vector3 coinFirstPosition = new Vector3(jar.transform.parent.InverseTransformPoint(o_centerOfView.x,0,0).x,
		                                                     jar.transform.localPosition.y,jar.transform.localPosition.z);

            GoTweenConfig tweenToConfig = new GoTweenConfig();
            tweenToConfig.setEaseType(GoEaseType.Linear);
            PositionTweenProperty tweenPropertyTo = new PositionTweenProperty(coinFirstPosition, false, true);
            tweenToConfig.addTweenProperty(tweenPropertyTo);

		    GoTween tweenTo = new GoTween(jar.transform, 3f, tweenToConfig, c => {  SoundManager.sharedManager().StopEffectLooped(a_dragSource);});
            Go.addTween(tweenTo); 
	    }

	    private void moveJarOutFromView(GameObject jar)
	    {
		    a_dragSource = SoundManager.sharedManager().PlayEffectLooped(JarDraggingSound);

		    GoTweenConfig tweenToConfig = new GoTweenConfig();
		    tweenToConfig.setEaseType(GoEaseType.Linear);

		    // Slides the jar to the mirrored exit x computed in initGame, converted into the
		    // parent's local space.
		    Vector3 newPosition = new Vector3(jar.transform.parent.InverseTransformPoint(o_finalJarPosition.x,0,0).x,
		                                                     jar.transform.localPosition.y,jar.transform.localPosition.z);

		    PositionTweenProperty tweenPropertyTo = new PositionTweenProperty(newPosition, false, true);
		    tweenToConfig.addTweenProperty(tweenPropertyTo);

		    GoTween tweenTo = new GoTween(jar.transform, 3f, tweenToConfig, c => {SoundManager.sharedManager().StopEffectLooped(a_dragSource);});
		    Go.addTween(tweenTo);
	    }

	    private void moveScoreBar(bool inView)
	    {
            // Both positions are the local positions set by moveStaticElementsToProperPosition, so
            // initGame must run before the first call.
            Vector3 newPosition = inView ? o_questionBarVisiblePosition : o_questionBarHiddenPosition;

            GoTweenConfig tweenToConfig = new GoTweenConfig();
            tweenToConfig.setEaseType(GoEaseType.ExpoOut);

            PositionTweenProperty tweenPropertyTo = new PositionTweenProperty(newPosition, false, true);
            tweenToConfig.addTweenProperty(tweenPropertyTo);

            GoTween tweenTo = new GoTween(o_questionBar.transform, 3f, tweenToConfig);
            Go.addTween(tweenTo); 
	    }
    }
}
