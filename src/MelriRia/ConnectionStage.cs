/*
 * Gates the app on a login check: setPlayer stores the player and calls connect, which posts to
 * login.php and parses the reply as JSON in onResponse. A valid reply replaces this stage with the
 * asset bundle chosen by m_AssetBundleIndex. An invalid one shows an alert worded by the server
 * whose button quits. A failed request, or a reply without isvalid, shows a retry dialog that
 * either quits or calls connect again, with no limit on retries.
 */
using System;

using UnityEngine;

namespace MelriRia
{
public class ConnectionStage : AbstractStage
{
    public string STAGE_NAME = "connectionstage";

    [SpaceAttribute(10)]
    public GameObject m_TextObject;
    public GameObject m_BufferObject;

    /// <summary>
    /// Must be a valid index into GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS; it is read only
    /// after a valid login reply.
    /// </summary>
    [HeaderAttribute("Index in GameConfig.AssetBundles of the Stage to open on valid connection:")]
    public int m_AssetBundleIndex = 1;

    private ITextComponent m_Text;
    private Player m_Player;
    private int m_ConnectionTries;

    private static readonly string URL = "login.php";

    private void onResponse(JSONObject response)
    {
		// isvalid may arrive as a JSON boolean or as a string; a string goes through
		// bool.TryParse, so "true" in any letter case counts as valid, while any other text, such
		// as "1", leaves isValid false.
		bool isValid = false;

		if (JSONObjectExtensions.hasFieldOfType(response, "isvalid", JSONObject.Type.BOOL))
		{
			isValid = response.GetField("isvalid").b;
		}
		else if (JSONObjectExtensions.hasFieldOfType(response, "isvalid", JSONObject.Type.STRING))
		{
			bool.TryParse(response.GetField("isvalid").str, out isValid);
		}
		else
		{
			// A reply with no usable isvalid field is treated like a network failure and gets the
			// retry dialog.
			onErrorResponse (string.Empty);
			return;
		}
        if (isValid)
        {
            AppEnvironment.instance.ReplaceStage(
                GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS[m_AssetBundleIndex].name,
                StageOpenTriggerType.OnApplicationLaunch
            );
        }
        else
        {
            showScreenText(false);
            showBufferIndication(false);
            const string defaultText = "",
                         defaultButtonText = "";

            var buttonText = defaultButtonText;
			if (JSONObjectExtensions.hasFieldOfType(response, "buttontext", JSONObject.Type.STRING))
                buttonText = response.GetField("buttontext").str;

            var text = defaultText;
			if (JSONObjectExtensions.hasFieldOfType(response, "text", JSONObject.Type.STRING))
                text = response.GetField("text").str;

            Dialog d = DialogManager.sharedManager().displayAlert(
                DialogManager.EXIT_DIALOG_NAME,
                text,
                buttonText,
                GameConfig.data.FIRST_STAGE
            );
            if (d != null)
            {
                d.onButton1Press = () =>
                {
                    LogManager.sharedManager.Log("Exit");
                    AnalyticsManager.sharedManager().reportEvent("Application Quit", null);
                    AnalyticsManager.sharedManager().endSession();
                    Application.Quit();
                };
            }
        }
    }

    private void onErrorResponse(string error_response)
    {
        Dialog d = DialogManager.sharedManager().displayDialog(
            DialogManager.EXIT_DIALOG_NAME,
            "An error with the network\nhas occured, try again?",
            "No",
            "Yes",
            GameConfig.data.FIRST_STAGE,
            false
        );
        if (d != null)
        {
            // Button 1 ("No") reports the quit, ends the analytics session and exits; button 2
            // ("Yes") starts a new attempt, which resets the text to "Connecting..." and shows the
            // buffer again.
            d.onButton1Press = () =>
            {
                LogManager.sharedManager.Log("Exit");
                AnalyticsManager.sharedManager().reportEvent("Application Quit", null);
                AnalyticsManager.sharedManager().endSession();
                Application.Quit();
            };
            d.onButton2Press = () =>
            {
                connect();
            };
        }
    }

    private void connect()
    {
        updateScreenText("Connecting...");
        showBufferIndication(true);
        // Start a request
        ServerRequest request = Reporter.getStandardServerRequest(m_Player);
        
        request.sendRequest(
            URL,
            raw_response =>
            {
                // The failure callback runs only when the request does not finish, so a finished
                // reply with an error status still arrives here and its body is parsed as JSON.
                JSONObject response = new JSONObject(raw_response.text);
                onResponse(response);
            },
            raw_error_response => 
            {
                onErrorResponse(raw_error_response.error);
            }
        );
    }

    /// <summary>
    /// Opening does nothing here; the login request starts from setPlayer instead.
    /// </summary>
    public override void open(Action onCompletion)
    {


    }

    public override void close(Action onCompletion)
    {
    }

    void Awake()
    {
        // m_TextObject is dereferenced without a null check, so it must be assigned; m_Text stays
        // null if the object has no ITextComponent, and updateScreenText then does nothing.
        m_Text = m_TextObject.GetComponent<ITextComponent>();
    }

    void Start()
    {
    }

    private void showBufferIndication(bool show)
    {
        if (m_BufferObject != null)
        {
            m_BufferObject.SetActive(show);
        }
    }

    private void showScreenText(bool show)
    {
        if (m_TextObject != null)
        {
            m_TextObject.SetActive(show);
        }
    }

    private void updateScreenText(string text)
    {
        if (m_Text != null)
        {
            m_Text.text = text;
        }
    }

    public override void setPlayer(Player player)
    {
        this.m_Player = player;
        connect();
    }

    public override string getStageName()
    {
        return STAGE_NAME;
    }
}
}

/* ConnectionStage ================================================= */
