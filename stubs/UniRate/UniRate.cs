// Stand-in of the UniRate app-rating prompt: keeps its texts and counts events; never prompts.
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

    /// <summary>Raised when the player should be asked to rate; this stand-in never raises it.</summary>
    public event Action OnPromptedForRating;

    internal int eventCount;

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

    /// <summary>Counts a significant event; a real prompt could follow when canPrompt is true.</summary>
    public void LogEvent(bool canPrompt)
    {
        eventCount++;
    }

    // Answers from the rate window, sent with SendMessage.
    void UniRateUserWantToRate() { }
    void UniRateUserWantRemind() { }
    void UniRateUserDeclinedPrompt() { }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            wasDestroyed = true;
        }
    }
}
