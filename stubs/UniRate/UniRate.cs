// Stand-in of the UniRate app-rating prompt: keeps its texts; an event that can prompt raises OnPromptedForRating until the
// player has rated or declined (kept in memory); remind me later leaves the next event free to prompt again.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    static UniRate instance;

    /// <summary>True once the shared instance has been destroyed.</summary>
    public static bool wasDestroyed;

    public string messageTitle;
    public string message;
    public string cancelButtonLabel;
    public string remindButtonLabel;
    public string rateButtonLabel;

    /// <summary>Raised when the player should be asked to rate.</summary>
    public event Action OnPromptedForRating;

    bool ratedOrDeclined;

    /// <summary>The shared instance, made on a kept GameObject on first use.</summary>
    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("UniRate");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UniRate>();
            }
            return instance;
        }
    }

    /// <summary>A significant event; when canPrompt is true it prompts, unless the player already rated or declined.</summary>
    public void LogEvent(bool canPrompt)
    {
        if (canPrompt && !ratedOrDeclined && OnPromptedForRating != null)
            OnPromptedForRating();
    }

    // Answers from the rate window, sent with SendMessage: rating and declining stop later prompts.
    void UniRateUserWantToRate() { ratedOrDeclined = true; }
    void UniRateUserWantRemind() { }
    void UniRateUserDeclinedPrompt() { ratedOrDeclined = true; }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            wasDestroyed = true;
        }
    }
}
