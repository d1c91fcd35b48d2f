/*
 * Supplies two jagged string arrays of reel definitions, one of them for scatter reels.
 */
namespace MelriRia {
    public interface IConstantReel {
        string[][] getScatterConstantReelsDefinitions();
        string[][] getConstantReelsDefinitions();
    }
}
