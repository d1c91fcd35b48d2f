/*
 * Plays the tall-symbol-lock nudge: locked symbols are grouped by reel, each reel's group is
 * copied onto a fake reel object, and the fake reels slide up or down before a completion callback
 * runs. playAnimation clears the two dictionaries created in Awake and calls
 * breakSymbolsIntoReels. It then picks a direction for each reel, calls buildFakeReel and starts
 * reelPostionAnimation. buildFakeReel hides the real symbols and places clones on the fake reel,
 * and the tween then moves that reel by a number of symbol steps. Every symbol entry must already
 * hold its symbol and reel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
  public class TallSymbolLockNudgeAnimationController : MonoBehaviour, ITallSymbolLockAnimationController
  {
    public float REEL_POSITION_TWEEN_DURAION = 0.7f;
    public float DELAY_AFTER_REEL_POSITION_ANIMATION = 1;
    public AudioClip nudgingSound;
    
    /// <summary>
    /// Maps a reel index (reelNumber minus 1) to that reel's symbol entries, kept in the order they
    /// were given to playAnimation.
    /// </summary>
    private Dictionary<int, List<TallSymbolLockSideExperienceSymbolData>> reelsDict;
    /// <summary>
    /// Maps a reel index to the fake reel built for it; Dictionary.Add allows only one fake reel
    /// per index.
    /// </summary>
    private Dictionary<int, NudgingWildsFakeReel> fakeReelsDict;
    private string m_machineTag;
    
    public void playAnimation(List<TallSymbolLockSideExperienceSymbolData> symbolsList, Action onComplete, string machineTag) {
      m_machineTag = machineTag;
      reelsDict.Clear();
      fakeReelsDict.Clear();
      
      breakSymbolsIntoReels(symbolsList);

      foreach (int reelNumber in reelsDict.Keys) {
        List<TallSymbolLockSideExperienceSymbolData> reelSymbolList = reelsDict[reelNumber];
        bool hasUniloc = false;
        // Pairs each entry with its mirror from the other end and stops at the first pair that is
        // not MULTIWILD on both sides. A non-MULTIWILD front entry gives direction 1, otherwise
        // -1: with W as MULTIWILD, [A, W, W] gives 1 and [W, W, A] gives -1. If every pair is
        // MULTIWILD, or the reel has one entry, the loop never breaks and the direction is 0. The
        // middle entry of an odd count is never compared.
        for (int i = 0; i < reelSymbolList.Count / 2; i++) {
          var firstMatched = reelSymbolList[i];
          var otherS = reelSymbolList[reelSymbolList.Count - i - 1];

          if (firstMatched.origSymbolIdentifier != otherS.origSymbolIdentifier ||
              firstMatched.origSymbolIdentifier != (int) OddsData.SYMBOLS.MULTIWILD) {

            if (firstMatched.origSymbolIdentifier != (int) OddsData.SYMBOLS.MULTIWILD) {
              buildFakeReel(reelSymbolList, 1);
              hasUniloc = true;
              break;  
            } else {
              buildFakeReel(reelSymbolList, -1);
              hasUniloc = true;
              break;
            }
          }
        }
        if (!hasUniloc) {
          buildFakeReel(reelSymbolList, 0);
        }
      }
      
      // onComplete fires after all tweens have been started and the fixed delay has passed, not
      // when each tween reports that it has finished.
      StartCoroutine(reelPostionAnimation(() => {
        onComplete();
      }));
    }
    
    private void breakSymbolsIntoReels(List<TallSymbolLockSideExperienceSymbolData> symbolsList) {
      foreach (TallSymbolLockSideExperienceSymbolData tallSymbolLockSideExperienceSymbolData in symbolsList) {
        // Reel numbers are treated as 1-based and keys as 0-based; for example, reelNumber 3 is
        // stored under key 2.
        if (reelsDict.ContainsKey(tallSymbolLockSideExperienceSymbolData.reel.reelNumber - 1)) {
          reelsDict[tallSymbolLockSideExperienceSymbolData.reel.reelNumber - 1].Add(tallSymbolLockSideExperienceSymbolData);
        } else {
          List<TallSymbolLockSideExperienceSymbolData> list = new List<TallSymbolLockSideExperienceSymbolData>();
          list.Add(tallSymbolLockSideExperienceSymbolData);
          reelsDict.Add(tallSymbolLockSideExperienceSymbolData.reel.reelNumber - 1, list);
        }
      }
    }

    void Awake() {
      reelsDict = new Dictionary<int, List<TallSymbolLockSideExperienceSymbolData>>();
      fakeReelsDict = new Dictionary<int, NudgingWildsFakeReel>();
    }
    
    private void buildFakeReel(List<TallSymbolLockSideExperienceSymbolData> symbolList, int direction) {
      int numOfAddedSymbols = 0;
      Vector3 anchorPos = Vector3.zero;

      // For direction 1 the count is the index of the last non-MULTIWILD entry plus one, so [A, W,
      // W] gives 1 and [A, A, W] gives 2. For -1 the count runs from the first non-MULTIWILD entry
      // to the end, so [W, W, A] gives 1 and [W, A, A] gives 2. Direction 0 keeps the count at 0.
      if (direction == 1) {
        anchorPos = symbolList[symbolList.Count - 1].symbol.gameObject.transform.position;
        for (int i = symbolList.Count - 1; i >= 0; i--) {
          if (symbolList[i].origSymbolIdentifier != (int)OddsData.SYMBOLS.MULTIWILD) {
            numOfAddedSymbols = i + 1;
            break;
          }
        }  
      } else if (direction == -1) {
        anchorPos = symbolList[0].symbol.gameObject.transform.position;
        for (int i = 0; i < symbolList.Count; i++) {
          if (symbolList[i].origSymbolIdentifier != (int)OddsData.SYMBOLS.MULTIWILD) {
            numOfAddedSymbols = symbolList.Count - i;
            break;
          }
        }
      }

      Reel reel = symbolList[0].reel;
      GameObject reelFake = new GameObject("FakeReel");
      float yDistanceBetweenSymbols = reel.yDistanceBetweenSymbols;
      reel.addReelObject(reelFake);
      
      NudgingWildsFakeReel currentReel = new NudgingWildsFakeReel(reelFake, direction, numOfAddedSymbols, yDistanceBetweenSymbols, reel);
     
      
      for (int i = 0; i < symbolList.Count; i++) {
        TallSymbolLockSideExperienceSymbolData symbol = symbolList[i];
        
        // The animated overlay is hidden when present, so only the static clone is seen during the
        // nudge.
        if (symbol.symbol.animatedSymbol != null && symbol.symbol.animatedSymbol.AnimationGameObject != null) {
          symbol.symbol.animatedSymbol.AnimationGameObject.SetActive(false);
        }  
        
        // The clone is made before the originals are deactivated. It is offset 0.001 lower on z
        // than the original graphics, and SetParent with false keeps those position values as
        // local ones under the fake reel.
        GameObject symbolFake = UnityEngine.Object.Instantiate(symbol.symbol.graphicsNode.gameObject);
        symbol.symbol.gameObject.SetActive(false);
        symbol.symbol.graphicsNode.gameObject.SetActive(false);
        
        symbolFake.transform.position = symbol.symbol.graphicsNode.transform.position - new Vector3(0f, 0f, 0.001f);
        symbolFake.transform.SetParent(reelFake.transform, false);
        // The hidden originals are recorded on the fake reel.
        currentReel.originalSymbolsList.Add(symbol.symbol);
      }
      // Uses the first entry's reel for the key, which matches the reelsDict key of this group.
      fakeReelsDict.Add(symbolList[0].reel.reelNumber - 1, currentReel);
    }
    
    private IEnumerator reelPostionAnimation(Action onComplete) {
      foreach (int reel in fakeReelsDict.Keys) {
        NudgingWildsFakeReel fakeReel = fakeReelsDict[reel];
        // The y offset is numOfAddedSymbols × direction × yDistanceBetweenSymbols. For example, 2
        // symbols with direction -1 and spacing 1.5 give -3, and direction 0 gives no movement.
        Vector3 target = fakeReel.fakeReel.transform.position + new Vector3(0, fakeReel.numOfAddedSymbols * fakeReel.direction * fakeReel.yDistanceBetweenSymbols, 0);

        // The sound is requested once for each moving reel, and only when a clip is assigned.
        if (fakeReel.direction != 0 && nudgingSound != null) {
          SoundManager.sharedManager().playEffectAndBlockForInterval(nudgingSound, m_machineTag, REEL_POSITION_TWEEN_DURAION);
        }
        Go.addTween(fakeReel.fakeReel.transform.positionTo(REEL_POSITION_TWEEN_DURAION, target));
      }
      // All tweens start in the same frame and run together; the wait is a fixed delay measured
      // from their start.
      yield return new WaitForSeconds(DELAY_AFTER_REEL_POSITION_ANIMATION);
      onComplete();
    }

    /// <summary>
    /// Per-reel nudge state: the fake object, its real reel, the direction (1, -1 or 0), the step
    /// count and the symbol spacing.
    /// </summary>
    private class NudgingWildsFakeReel
    {
      public GameObject fakeReel;
      public Reel originalReel;
      public int direction;
      public int numOfAddedSymbols;
      public float yDistanceBetweenSymbols;
      public List<Symbol> visibleSymbolList;
      public List<Symbol> originalSymbolsList;
      
      public NudgingWildsFakeReel(GameObject fakeReel, int directrion, int numOfAddedSymbols, float yDistanceBetweenSymbols, Reel reel) {
        originalSymbolsList = new List<Symbol>();
        visibleSymbolList = new List<Symbol>();
        direction = directrion;
        this.fakeReel = fakeReel;
        this.numOfAddedSymbols = numOfAddedSymbols;
        this.yDistanceBetweenSymbols = yDistanceBetweenSymbols;
        this.originalReel = reel;
      }
    }
  }
}
