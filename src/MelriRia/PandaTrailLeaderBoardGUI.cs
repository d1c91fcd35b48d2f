/*
 * View side of the trail leaderboard. It switches among a loader, a no-connection sprite and a
 * text line, stacks player rows in a scrollable area, and matches rows to pictures by place. A
 * picture can arrive before or after its row, so both are kept in dictionaries keyed by place, and
 * whichever arrives second applies the texture. cleanLeaderBoard resets all of this so the board
 * can be filled again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class PandaTrailLeaderBoardGUI : MonoBehaviour
    {
        /// <summary>
        /// Vertical spacing between rows, in the local units of the scroll content container.
        /// </summary>
        public float Y_OFFSET = 150;

        public tk2dUIScrollableArea UIScrollableArea;
        public tk2dSprite noInternetConnection;
        public tk2dUIItem inviteButton;
        public tk2dUIItem connectButton;
        public GameObject pandaTrailLeaderBoardPlayerPrefab;
        public GameObject loader;
        public GameObject FBCoinsAmountGameObject;
        public GameObject leaderBoardTextGameObject;
        private ITextComponent FBCoinsAmountText;
        private ITextComponent leaderBoardText;

        private int numberOfPlayers;
        private Dictionary<int, Texture> PandaTrailLeaderBoardTexturesDict;
        private Dictionary<int, PandaTrailLeaderBoardPlayer> PandaTrailLeaderBoardPlayerDict;

        private string FB_CONNECT = "fb_connect";
        private string FB_CONNECT_REWARD = "fb_connect_reward";



        /// <summary>
        /// Starts in the loading state. The dictionaries and text components are created here, so
        /// the other methods depend on Awake having run.
        /// </summary>
        private void Awake()
        {
            noInternetConnection.gameObject.SetActive(false);
            loader.SetActive(true);
            leaderBoardTextGameObject.SetActive(false);
            PandaTrailLeaderBoardTexturesDict = new Dictionary<int, Texture>();
            PandaTrailLeaderBoardPlayerDict = new Dictionary<int, PandaTrailLeaderBoardPlayer>();
            FBCoinsAmountText = FBCoinsAmountGameObject.GetComponent<ITextComponent>();
            leaderBoardText = leaderBoardTextGameObject.GetComponent<ITextComponent>();

        }


        public void setNoInternetConnection()
        {
            loader.SetActive(false);
            noInternetConnection.gameObject.SetActive(true);
        }

        public void setProfilePicture(Texture texture, int place)
        {
            // Unity's overloaded equality makes a destroyed object compare equal to null, so a
            // picture that arrives after this GUI is destroyed is dropped.
            if (this == null)
            {
                return;
            }

            // The first texture stored for a place is kept; later ones for that place are ignored
            // until cleanLeaderBoard clears the dictionary.
            if (!PandaTrailLeaderBoardTexturesDict.ContainsKey(place))
            {
                PandaTrailLeaderBoardTexturesDict.Add(place, texture);
                if (PandaTrailLeaderBoardPlayerDict.ContainsKey(place))
                {
                    PandaTrailLeaderBoardPlayerDict[place].SetPlayerPicture(texture);
                }
            }
        }

        public void setLeaderBoardText(string text)
        {
            if (leaderBoardTextGameObject != null)
            {
                leaderBoardTextGameObject.SetActive(true);
            }

            if (loader != null)
            {
                loader.SetActive(false);
            }

            if (noInternetConnection != null && noInternetConnection.gameObject != null)
            {
                noInternetConnection.gameObject.SetActive(false);
            }

            // Unlike the objects above, leaderBoardText has no null check here.
            leaderBoardText.text = text;
        }

        public void setLeaderBoardPlayer(int score, string name, int place, bool isSender, bool isFBFriend, int numOfStars)
        {
            if (loader != null && loader.activeInHierarchy)
            {
                loader.SetActive(false);
            }

            if (noInternetConnection != null && noInternetConnection.isActiveAndEnabled)
            {
                noInternetConnection.gameObject.SetActive(false);
            }

            if (leaderBoardTextGameObject != null)
            {
                leaderBoardTextGameObject.SetActive(false);
            }

            GameObject playerGo = Instantiate(pandaTrailLeaderBoardPlayerPrefab);
            playerGo.transform.SetParent(UIScrollableArea.contentContainer.transform, true);
            // Row n, counting from 0, sits at y = -n * Y_OFFSET, and the content length grows to
            // cover it: with the default 150, the third row goes to -300 and the length becomes
            // 450.
            playerGo.transform.transform.localPosition = new Vector3(0.0f, numberOfPlayers * -Y_OFFSET, -0.01f);
            UIScrollableArea.ContentLength = (numberOfPlayers + 1) * Y_OFFSET;
            PandaTrailLeaderBoardPlayer tp = playerGo.GetComponent<PandaTrailLeaderBoardPlayer>();
            tp.SetPlayer(name, score, place, isSender, isFBFriend, numOfStars);
            numberOfPlayers++;
            // A second row for a place already recorded is still shown and counted, but it is not
            // stored, so it never receives a picture.
            if (!PandaTrailLeaderBoardPlayerDict.ContainsKey(place))
            {
                PandaTrailLeaderBoardPlayerDict.Add(place, tp);
                if (PandaTrailLeaderBoardTexturesDict.ContainsKey(place))
                {
                    tp.SetPlayerPicture(PandaTrailLeaderBoardTexturesDict[place]);
                }
            }
        }

        public void cleanLeaderBoard()
        {
            foreach (int place in PandaTrailLeaderBoardPlayerDict.Keys)
            {
                Destroy(PandaTrailLeaderBoardPlayerDict[place].gameObject);
            }

            // Needed before refilling: otherwise numberOfPlayers keeps counting, so new rows land
            // below the old ones, and pictures for reused places are ignored.
            PandaTrailLeaderBoardPlayerDict.Clear();
            PandaTrailLeaderBoardTexturesDict.Clear();
            numberOfPlayers = 0;
            leaderBoardTextGameObject.SetActive(false);
            loader.SetActive(true);
        }

        /// <summary>
        /// Logged in shows only invite. Logged out shows connect, whose sprite and coin amount
        /// reflect whether the player ever connected, with the reward sprite and amount only for a
        /// first connection. While logged in, the connect sprite and amount text are left
        /// unchanged.
        /// </summary>
        public void setFBButtonsState(bool isLoggedIn, bool didConnectedToFacebook)
        {
            inviteButton.gameObject.SetActive(isLoggedIn);
            connectButton.gameObject.SetActive(!isLoggedIn);
            if (!isLoggedIn)
            {
                tk2dSprite sprite = connectButton.GetComponentInChildren<tk2dSprite>();
                if (didConnectedToFacebook)
                {
                    sprite.SetSprite(FB_CONNECT);
                }
                else
                {
                    sprite.SetSprite(FB_CONNECT_REWARD);
                }

                FBCoinsAmountText.gameObject.SetActive(!didConnectedToFacebook);
            }

            
        }

        public void setFBCollectAmount(long amount)
        {
            // The text is updated even while the amount object is hidden.
            FBCoinsAmountText.text = Tools.convetToThreeDigitWithEnding(amount);
        }
        
    }
}
