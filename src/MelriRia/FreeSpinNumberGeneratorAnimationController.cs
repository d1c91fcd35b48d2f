/*
 * Plays a number reel over each symbol that carries free-spin number generator data, and reports
 * when all of them have finished. RunAnimation shuffles the symbols, then starts one clone of
 * symbolReel per symbol, a tenth of a second apart. Each clone's onComplete event decrements a
 * shared counter, and the stored callback fires once that counter drops to zero or below.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
    public class FreeSpinNumberGeneratorAnimationController : UnityEngine.MonoBehaviour 
    {
        private Action onCompletion;

        public UnityEngine.GameObject symbolReel;
        int symbolAnimationCounter;

        public void Setup(MachineSettings machineSettings)
        {

        }

        public void RunAnimation(List<FreeSpinNumberGeneratorSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
            StartCoroutine(createReelForEachSymbol(symbolsSideExperienceData));
            this.onCompletion = onCompletion;
        }

        private System.Collections.IEnumerator createReelForEachSymbol(List<FreeSpinNumberGeneratorSymbolData> symbolsSideExperienceData)
        {
            for (int i = 0; i < symbolsSideExperienceData.Count; i++)
            {
                var temp = symbolsSideExperienceData[i];
                // In-place Fisher–Yates shuffle, so the order of the caller's list changes.
                int randomIndex = UnityEngine.Random.Range(i, symbolsSideExperienceData.Count);
                symbolsSideExperienceData[i] = symbolsSideExperienceData[randomIndex];
                symbolsSideExperienceData[randomIndex] = temp;
            }	

            foreach (FreeSpinNumberGeneratorSymbolData sideExperienceData in symbolsSideExperienceData)
            {
                UnityEngine.GameObject symbolReelClone = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(symbolReel);

                float zOffsetOfCloneByRowNumber;
                // Rows 0, 1 and 2 get z offsets of .003, .006 and .009; any other row uses .003.
                switch (sideExperienceData.Row)
                {
                    case 0:
                        zOffsetOfCloneByRowNumber = .003F;
                        break;
                    case 1:
                        zOffsetOfCloneByRowNumber = .006F;
                        break;
                    case 2:
                        zOffsetOfCloneByRowNumber = .009F;
                        break;
                    default:
                        zOffsetOfCloneByRowNumber = .003F;
                        break;
                }
                
                // Parented to the symbol's parent and registered with its reel, so the clone moves
                // with that reel.
                symbolReelClone.gameObject.transform.parent = sideExperienceData.Symbol.transform.parent;
				UnityEngine.GameObject symbolSprite = sideExperienceData.Symbol.GetComponentInChildren<tk2dSprite>().gameObject;
                symbolReelClone.gameObject.transform.position =
                    new UnityEngine.Vector3(
                        symbolSprite.transform.position.x,
                        symbolSprite.transform.position.y,
						symbolSprite.transform.position.z-zOffsetOfCloneByRowNumber);
                sideExperienceData.Reel.addReelObject(symbolReelClone.gameObject);

                ISymbolReelController symbolReelController = symbolReelClone.GetComponent<ISymbolReelController>();
                symbolReelController.onComplete += onFinishedNumberAnimation;
                bool showSpecialEffect = false;
                // Only results above 5 get the special effect: a 6 does, a 5 does not.
                if (sideExperienceData.FreeSpinResult > 5)
                {
                    showSpecialEffect = true;
                }
                StartCoroutine(symbolReelController.DisplayNumberAnimation(sideExperienceData.FreeSpinResult, showSpecialEffect));

                // Counts the reels started; with an empty list nothing starts and the callback
                // never fires.
                symbolAnimationCounter++;

                yield return new UnityEngine.WaitForSeconds(0.1f);
            }
        }

        void onFinishedNumberAnimation()
        {
            symbolAnimationCounter--;
            if (symbolAnimationCounter <= 0)
            {
                if (onCompletion != null)
                {
                    onCompletion();
                }
            }
        }
    }
}
