/*
 * Changes an int array of variable reel weights in place; the method returns nothing.
 */
namespace MelriRia
{
    public interface IConstantReelWeightsModifier
    {
        void modifyVariableReelWeights(int[] variableReelWeights);
    }
}
