/*
 * Runs a three-round bonus in which the player stops the spinning reels one at a time with a
 * single button, and each reel lands on a picture chosen in advance along with the win it pays.
 * Start picks a different target picture for each round and asks the limited-length results
 * generator to split the bonus win into slot wins. It then lays out nine slots, three per round,
 * padding with zero wins. After the start dialog closes, StartRound loads each reel's result and
 * StartRoundCoroutine spins the reels. OnReelStop adds each win to the score board and, on the
 * last reel, moves to the next round or ends the game. StartBonus has to run before Start, because
 * Start builds the results from the stored win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class StopToMatchBonus : AbstractBonus
  {
    /// <summary>
    /// Maps a round number (0 to 2) to that round's results, one per reel in reel order.
    /// </summary>
    private Dictionary<int, List<StopToMatchBonus.ReelResult>> _roundResultsDictionary = new Dictionary<int, List<StopToMatchBonus.ReelResult>>();
    public int NumOfElements = 5;
    private const int NumOfRounds = 3;
    public tk2dUIItem _stopButtonItem;
    public List<StopToMatchReelElement> _reels;
    public StopToMatchStartDialog _startDialog;
    public StopToMatchCurrentImagePanel _currentImagePanel;
    public StopToMatchScoreBoard _scoreBoard;
    public GameObject _flyingScoreTextPrefab;
    public GameObject _reelsGroup;
    public AudioClip backgroundMusic;
    public AudioClip correctSound;
    public AudioClip incorrectSound;
    public AudioClip reelSpinSound;
    public AudioClip frameMovementSound;
    public List<AudioClip> birdsSounds;
    private AudioSource reelSpinSoundSource;
    private int _bonusWin;
    private Action<int> _onBonusEnd;
    private int _currRound;
    private int _prevRound;
    private int finalWinAmount;
    private int _currReelIndex;

    private void Start()
    {
      this._scoreBoard.Score = 0;
      this._startDialog.OnClose += new Action (this.HandleGameStart);
      this._stopButtonItem.OnClick += new Action (this.HandleStopButtonPress);
      this._currentImagePanel.DisableAllPanels();
      List<int> unusedPictures = new List<int>();
      for (int index = 0; index < this.NumOfElements; ++index)
        unusedPictures.Add(index);
      List<int> roundTargetPictures = new List<int>();
      // Draws three distinct pictures by removing each pick from the pool, so NumOfElements must
      // be at least three. With five pictures, the pool shrinks from 5 to 4 to 3.
      for (int round = 0; round < 3; ++round)
      {
        int pick = UnityEngine.Random.Range(0, unusedPictures.Count);
        int picture = unusedPictures[pick];
        this._currentImagePanel.SetPanelSprite(round, picture);
        roundTargetPictures.Add(picture);
        unusedPictures.RemoveAt(pick);
      }
      for (int index = 0; index < this._reels.Count; ++index)
      {
        StopToMatchReelElement reel = this._reels[index];
        reel.Index = index;
      }
      this._currRound = 0;
      this._prevRound = 0;
      this.SetStopButtonState(false);
      int denominator = LOWEST_BONUS_DENOMINATOR;
      LimitedLengthBonusResultsGenerator resultsGenerator = (LimitedLengthBonusResultsGenerator) BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
      resultsGenerator.MinimumLengthStrip = 3;
      resultsGenerator.isMinLengthStripRequest = true;
      List<BonusResultEntry> generatedEntries = resultsGenerator.GenerateBonusResults(this._bonusWin, 9, denominator);
      List<int> slotWins = new List<int>();
      // Only Number entries become slot wins; all other generated entries are ignored.
      foreach (BonusResultEntry bonusResultEntry in generatedEntries)
      {
        if (bonusResultEntry.EntryType == BonusEntryType.Number)
          slotWins.Add((int) bonusResultEntry.EntryValue);
      }
      // The non-zero wins are sorted in ascending order before the zeros are mixed in, so larger
      // wins tend to fall in later rounds.
      slotWins.Sort();
      int zeroSlotsToAdd = 9 - slotWins.Count;
      for (int index = 0; index < zeroSlotsToAdd; ++index)
      {
        // Each zero goes into a random position, which may be the end. For example, wins 20, 30
        // and 50 plus six zeros might become 0,20,0,0,30,0,0,0,50.
        int insertAt = UnityEngine.Random.Range(0, slotWins.Count + 1);
        slotWins.Insert(insertAt, 0);
      }
      for (int index = 0; index < slotWins.Count; ++index)
      {
        // Three consecutive slots make up one round. In the example, round 0 gets 0,20,0, round 1
        // gets 0,30,0 and round 2 gets 0,0,50.
        int key = index / 3;
        int slotWin = slotWins[index];
        if (!this._roundResultsDictionary.ContainsKey(key))
          this._roundResultsDictionary.Add(key, new List<StopToMatchBonus.ReelResult>());
        int spriteIndex = roundTargetPictures[key];
        // A winning slot shows the round's target picture. A zero slot keeps rerolling until it
        // shows some other picture, so a reel pays exactly when it matches.
        if (slotWin == 0)
        {
          for (; spriteIndex == roundTargetPictures[key]; spriteIndex = UnityEngine.Random.Range(0, this.NumOfElements))
            ;
        }
        StopToMatchBonus.ReelResult reelResult = new StopToMatchBonus.ReelResult();
        reelResult.spriteIndex = spriteIndex;
        reelResult.win = slotWin;
        this._roundResultsDictionary[key].Add(reelResult);
      }
      SoundManager.sharedManager().crossInBackgroundMusic(this.backgroundMusic);
    }

    private void Update()
    {
    }

    public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
    {
      this.finalWinAmount = scoreAmount;
      this._bonusWin = scoreAmount;
      this._onBonusEnd = onBonusEnd;
    }

    private void HandleStopButtonPress()
    {
      // Each press stops the next reel in index order. The reel reports back through OnReelStop
      // only after its stopping tween ends, and the button is disabled once the last reel has been
      // told to stop.
      this._reels[this._currReelIndex].Stop((Action<StopToMatchReelElement>) (r => this.OnReelStop(r.Index)));
      ++this._currReelIndex;
      if (this._currReelIndex != this._reels.Count)
        return;
      this.SetStopButtonState(false);
    }

    private void OnReelStop(int reelIndex)
    {
      int win = this._roundResultsDictionary[this._currRound][reelIndex].win;
      if (win > 0)
      {
        this._scoreBoard.Score += win;
        Vector3 position = this._reels[reelIndex].transform.position;
        position.z -= 1f;
        this.ShowFlyingScoreText(win, position);
        SoundManager.sharedManager().playEffect(this.correctSound);
      }
      else
        SoundManager.sharedManager().playEffect(this.incorrectSound);
      // A perfect match means every reel in this round has a non-zero win, so all of them show the
      // target picture. The flag is only acted on after the last reel stops.
      bool isPerfectMatch = true;
      for (int index = 0; index < this._reels.Count; ++index)
      {
        if (this._roundResultsDictionary[this._currRound][index].win == 0)
        {
          isPerfectMatch = false;
          break;
        }
      }
      if (reelIndex != this._reels.Count - 1)
        return;
      SoundManager.sharedManager().StopEffectLooped(this.reelSpinSoundSource);
      // _prevRound keeps the finished round, so the perfect-match animation and the panel switch
      // can still refer to it after _currRound moves on.
      this._prevRound = this._currRound;
      ++this._currRound;
      // After round 2 the game ends. Otherwise the next round starts 0.5 s after the perfect-match
      // pulse, or 1.5 s after a normal stop.
      if (this._currRound == 3)
      {
        if (isPerfectMatch)
          this.RunPerfectMatchAnimation(() => this.HandleGameOver());
        else
          this.HandleGameOver();
      }
      else if (isPerfectMatch)
        this.RunPerfectMatchAnimation(() => this.StartRound(0.5f));
      else
        this.StartRound(1.5f);
    }

    private void RunPerfectMatchAnimation(Action onCompletion)
    {
      float duration = 0.5f;
      // In a perfect round every reel shows the target picture, so reel 0's picture picks the
      // clip. birdsSounds therefore needs one clip per picture index.
      int targetPicture = this._roundResultsDictionary[this._prevRound][0].spriteIndex;
      SoundManager.sharedManager().playEffect(this.birdsSounds[targetPicture]);
      GoTweenChain goTweenChain = new GoTweenChain();
      // Three shrink-and-restore pulses of 0.5 s each, 3 s in all, run before onCompletion.
      for (int index = 0; index < 3; ++index)
      {
        goTweenChain.append(GoKitTweenExtensions.scaleTo(this._reelsGroup.transform, duration, new Vector3(0.9f, 0.9f, 1f), false));
        goTweenChain.append(GoKitTweenExtensions.scaleTo(this._reelsGroup.transform, duration, new Vector3(1f, 1f, 1f), false));
      }
      goTweenChain.play();
      goTweenChain.setOnCompleteHandler(t =>
      {
        if (onCompletion == null)
          return;
        onCompletion();
      });
    }

    private void ShowFlyingScoreText(int score, Vector3 from)
    {
      // The text appears at the reel's position, 1 unit lower on z. It fades to transparent over
      // 1.5 s and rises 100 units over 2 s, and the object is destroyed when the rise ends.
      GameObject gameObject = (GameObject) UnityEngine.Object.Instantiate(this._flyingScoreTextPrefab, from, Quaternion.identity);
      gameObject.transform.parent = this.gameObject.transform;
      TextMeshPro component1 = gameObject.GetComponent<TextMeshPro>();
      component1.text = "+" + score;
      ColorTweenProperty tweenProperty1 = new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0.0f), false);
      GoTweenConfig goTweenConfig1 = new GoTweenConfig();
      goTweenConfig1.easeType = GoEaseType.SineOut;
      goTweenConfig1.addTweenProperty((AbstractTweenProperty) tweenProperty1);
      GoTween tween1 = new GoTween(component1, 1.5f, goTweenConfig1, t => {});
      Go.addTween(tween1);
      PositionTweenProperty tweenProperty2 = new PositionTweenProperty(new Vector3(0.0f, 100f, 0.0f), true, true);
      GoTweenConfig goTweenConfig2 = new GoTweenConfig();
      goTweenConfig2.easeType = GoEaseType.SineOut;
      goTweenConfig2.addTweenProperty((AbstractTweenProperty) tweenProperty2);
      GoTween tween2 = new GoTween(gameObject.transform, 2f, goTweenConfig2, t => UnityEngine.Object.Destroy(gameObject));
      Go.addTween(tween2);
    }

    private void SetStopButtonState(bool enabled)
    {
      // Swaps the button art and turns the tk2dUIItem component on or off, so a disabled button
      // ignores presses.
      string sprite = enabled ? "stop-1-s" : "stop-0-s";
      tk2dSprite component = this._stopButtonItem.gameObject.GetComponent<tk2dSprite>();
      component.SetSprite(sprite);
      ((Behaviour) this._stopButtonItem).enabled = enabled;
    }

    private void HandleGameStart()
    {
      this.StartRound(0.5f);
    }

    private void HandleGameOver()
    {
      this.StartCoroutine(this.GameOverCoroutine());
    }

    private IEnumerator GameOverCoroutine()
    {
      // Waits 3 s so the last result stays on screen, then closes the Screen. Only after the close
      // does it switch the music and report finalWinAmount.
      yield return new WaitForSeconds(3f);
      Screen component = this.GetComponent<Screen>();
      component.Close(() =>
      {
        SoundManager.sharedManager().crossInSpinSound();
        this._onBonusEnd(this.finalWinAmount);
      });
    }

    private void SetReelResultSpriteIndex(int reelIndex, int spriteIndex)
    {
      this._reels[reelIndex].SetResultSpriteIndex(spriteIndex);
    }

    private void StartRound(float startDelay)
    {
      // Each reel's result must be loaded before it spins, because a reel lands on its stored
      // result sprite when stopped.
      for (int index = 0; index < this._reels.Count; ++index)
        this.SetReelResultSpriteIndex(index, this._roundResultsDictionary[this._currRound][index].spriteIndex);
      this._currReelIndex = 0;
      this.StartCoroutine(this.StartRoundCoroutine(startDelay));
    }

    private IEnumerator StartRoundCoroutine(float startDelay)
    {
      yield return new WaitForSeconds(startDelay);
      // On the first round both indexes are 0, so no panel is dimmed. Later rounds dim the
      // finished round's panel and play the frame sound.
      if (this._prevRound != this._currRound)
      {
        this._currentImagePanel.DisablePanel(this._prevRound);
        if (this._currRound > 0)
          SoundManager.sharedManager().playEffect(this.frameMovementSound);
      }
      this._currentImagePanel.EnablePanel(this._currRound);
      // The button is enabled only after the panel has had 0.7 s to light up. The looped spin
      // sound started here is stopped by OnReelStop on the last reel.
      yield return new WaitForSeconds(0.7f);
      this.SetStopButtonState(true);
      for (int i = 0; i < this._reels.Count; ++i)
      {
        StopToMatchReelElement reel = this._reels[i];
        reel.StartScrolling();
      }
      this.reelSpinSoundSource = SoundManager.sharedManager().PlayEffectLooped(this.reelSpinSound);
    }

    private struct ReelResult
    {
      public int spriteIndex;
      public int win;
    }
  }
}
