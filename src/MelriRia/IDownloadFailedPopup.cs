/*
 * A popup whose title and description can be set, and which reports when it closes.
 */
using System;

namespace MelriRia
{
    public interface IDownloadFailedPopup
    {
        void Show(Action onPopupClose);
        void SetText(string titleText, string descriptionText);
    }
}
