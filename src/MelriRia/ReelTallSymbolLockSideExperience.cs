/*
 * Adjusts reel symbols for the tall-symbol-lock side experience as a reel shows its result, and
 * decides whether a reel animates. HandleResultSymbol looks for TALL_SYMBOL_LOCK entries on a
 * result symbol. For each one it redraws the symbol with the original identifier's sprites unless
 * that identifier is MULTIWILD, turns off the symbol's animation, and stores the on-screen symbol
 * and this reel on the entry. Those are the fields the nudge controller later reads for positions
 * and reel numbers. shouldAnimateReel compares the locked-reel lists of the previous and current
 * spin results, and the remaining interface hooks do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class ReelTallSymbolLockSideExperience : ISideExperienceOnReel
  {
    private MachineSettings m_machineSettings;
    private Reel m_reel;
    
    public ReelTallSymbolLockSideExperience(MachineSettings machineSettings, Reel reel) {
      m_machineSettings = machineSettings;
      m_reel = reel;
    }
    
    public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings) { }

    public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData) {
      // Animation is on by default and is turned off only when a TALL_SYMBOL_LOCK entry is found
      // below.
      symbol.shouldAnimate = true;
      
      foreach (ISideExperienceSymbolData sideExperience in symbolData.sideExperiences) {
        if (sideExperience.type == SideExperienceDataType.TALL_SYMBOL_LOCK) {
          TallSymbolLockSideExperienceSymbolData data = (TallSymbolLockSideExperienceSymbolData) sideExperience;
          int identifier = data.origSymbolIdentifier;
          List<string> spriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS) identifier);
          // A MULTIWILD original leaves the symbol as it is, so only other identifiers are redrawn
          // with their own sprites; the sprite lookup above still runs for every entry.
          if (identifier != (int) OddsData.SYMBOLS.MULTIWILD)
          {
            symbol.setSymbol(identifier, spriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
          }
          symbol.shouldAnimate = false;
          
          // These references let the nudge controller find the symbol's position and its reel
          // number; its buildFakeReel reads both through the entry.
          data.symbol = symbol;
          data.reel = m_reel;
        }
      }
    }

    public void Reset() { }
    public void OnReelMovementStop(int reelIndex) { }

    public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex) {
      List<int> prevTallSymbolLockLockedReels = null;
      List<int> curTallSymbolLockLockedReels = null;
      
      foreach (ISideExperienceResultData sideExperienceResultData in previousSpinResult.resultSet.GetSideExperiencesResultData()) {
        if (sideExperienceResultData.type == SideExperienceDataType.TALL_SYMBOL_LOCK) {
          TallSymbolLockSideExperienceResultData data = (TallSymbolLockSideExperienceResultData) sideExperienceResultData;
          prevTallSymbolLockLockedReels = data.LockedReels;
        }
      }
      
      foreach (ISideExperienceResultData sideExperienceResultData in currentSpinResult.resultSet.GetSideExperiencesResultData()) {
        if (sideExperienceResultData.type == SideExperienceDataType.TALL_SYMBOL_LOCK) {
          TallSymbolLockSideExperienceResultData data = (TallSymbolLockSideExperienceResultData) sideExperienceResultData;
          curTallSymbolLockLockedReels = data.LockedReels;
        }
      }
      
      // A reel stays still only when both results carry TALL_SYMBOL_LOCK data listing it as
      // locked. For example, reel 2 locked in both spins gives false, while a reel locked only
      // now, or lock data missing from either spin, gives true. If several entries of that type
      // exist, the last one found is used.
      if (curTallSymbolLockLockedReels != null && prevTallSymbolLockLockedReels != null && 
          prevTallSymbolLockLockedReels.Contains(reelIndex) && curTallSymbolLockLockedReels.Contains(reelIndex)) {
        return false;
      }
      
      return true;
    }

    public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult) { }
    public void HandleStripList(List<Symbol> stripList) { }
  }
}
