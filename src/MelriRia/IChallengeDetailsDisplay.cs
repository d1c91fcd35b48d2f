/*
 * Displays challenge details with symbol sprites and a resource tag, and exposes its GameObject.
 */
namespace MelriRia
{
    public interface IChallengeDetailsDisplay {
        void Display(ChallengeConstructorData challengeData, SymbolSpritesDefinitions symbolSpriteDefinitions,string resourceRequestTag);
        UnityEngine.GameObject getGameObject();
    }
}
