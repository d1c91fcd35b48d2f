/*
 * Overlay that shows download progress as a percentage. StartDownloadSequence shows it and resets
 * progress to zero, SetProgress updates the text and an optional material value, and
 * FinishDownloadSequence hides it and ends the downloading state.
 */
using UnityEngine;

namespace MelriRia
{
    public class VegasSlotsStageDownloadLayer : MonoBehaviour
    {
        private const string FADEOUT_STRING = "_FadeOut";

        [SerializeField]
        private GameObject progressObject;

        Material progressMaterial;

        ITextComponent downloadText;

        bool isDownloading;

        public void StartDownloadSequence()
        {
            gameObject.SetActive(true);

            if (progressObject != null)
            {
                progressObject.SetActive(true);
            }

            isDownloading = true;
            SetProgress(0);
        }

        public void FinishDownloadSequence()
        {
            runExitAnimation();
        }

        public void SetProgress(float progress)
        {
            // Updates run while downloading, or for any positive progress even after finishing. A
            // progress of 0 outside a download is ignored.
            if (isDownloading || progress > 0.0f)
            {
                if (downloadText == null)
                {
                    // Finds the first child with ITextComponent, including inactive ones, and
                    // caches it. If there is no such child, indexing the empty result throws.
                    downloadText = (ITextComponent)(gameObject.GetComponentsInChildren(typeof(ITextComponent), true)[0]);
                }

                if (progressMaterial != null)
                {
                    progressMaterial.SetFloat(FADEOUT_STRING, progress);
                }
                // Progress is truncated, not rounded: 0.456 becomes "45%".
                downloadText.text = ((int)(progress * 100)).ToString() + "%";
            }
        }

        private void runExitAnimation()
        {
            isDownloading = false;
            gameObject.SetActive(false);
        }
    }
}
