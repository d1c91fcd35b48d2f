using UnityEngine;

namespace MelriRia
{
    public class AnimatedSymbolFactory
    {
        public static IAnimatedSymbol addAnimatedSymbolToObject(GameObject symbolObject,
                                                                SymbolDimensions symbolDimension,
                                                                MachineSettings machineSettings)
        {
            //Determine the animation type by the dimensions
            //NOTE: Since we have no regular animated symbol comopnent, we can't have animations for regular symbols
            if (1 < symbolDimension.width && 1 < symbolDimension.height)
                return symbolObject.AddComponent<AnimatedHugeSymbol>();

            //Or by sprite animation
            bool hasSpriteAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(
                symbolDimension.symbolIdentifier);
            if (hasSpriteAnimation)
                return symbolObject.AddComponent<AnimatedSymbolWithSpriteAnimation>();
            // Null means the symbol has no animation component.
            return null;
        }

        /// <summary>
        /// Must match the rules in addAnimatedSymbolToObject, so that this check agrees with what
        /// gets added.
        /// </summary>
        public static bool hasSymbolAnimation(SymbolDimensions symbolDimension, MachineSettings machineSettings)
        {
            //Determine the animation type by the dimensions
            //NOTE: Since we have no regular animated symbol comopnent, we can't have animations for regular symbols
            if (1 < symbolDimension.width && 1 < symbolDimension.height)
                return true;

            //Or by sprite animation
            bool hasSpriteAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(
                symbolDimension.symbolIdentifier);
            if (hasSpriteAnimation)
                return true;
            return false;
        }
    }
}
