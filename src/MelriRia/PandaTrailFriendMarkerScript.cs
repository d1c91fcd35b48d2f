/*
 * Marker for one friend on the trail. It shows the friend's picture and name tag and, once bound
 * to a node, makes its button call onFriendClick on that node.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaTrailFriendMarkerScript : MonoBehaviour
    {
        public Renderer renderer;
        [SerializeField]
        private TMPro.TextMeshPro nameTag;
        [SerializeField]
        private tk2dUIItem friendButton;
        private PandaTrailNode friendNode;

        public void setPicture(Texture image)
        {
            // A null texture leaves the current picture in place; Renderer.material gives this
            // renderer its own material instance, so the change does not reach other renderers
            // sharing the material.
            if (image != null)
            {
                renderer.material.SetTexture("_MainTex", image);
            }
        }

        public void setName(string name)
        {
            // Null or empty names are ignored, and the tag keeps its previous text.
            if (this.nameTag != null && name != null && name != string.Empty)
                this.nameTag.text = name;
        }

        public void setPandaNodeForFriend(PandaTrailNode node)
        {
            friendNode = node;
            // The lambda reads friendNode at click time, so a later call changes the target, but
            // each call also adds one more handler to the button.
            friendButton.OnClick += () => { friendNode.onFriendClick(); };
            friendButton.gameObject.SetActive(true);
        }


        /// <summary>
        /// showFriendName and fadeFriendName differ only in the last Fade argument, 1 here and 0
        /// below, and both hand the tween to Go.
        /// </summary>
        public void showFriendName()
        {
            Go.addTween(nameTag.Fade(0.5f, 1f));
        }
        public void fadeFriendName()
        {
            Go.addTween(nameTag.Fade(0.5f, 0f));
        }
        public void shouldEnableButton(bool shouldEnable)
        {
            if (shouldEnable)
            {
                friendButton.gameObject.SetActive(true);
            }
            else
            {
                friendButton.gameObject.SetActive(false);
            }
        }
    }
}
