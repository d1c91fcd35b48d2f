/*
 * Marks the lobby's more-games panel as a swipeable animation object that can always be skipped.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace MelriRia{
    public class MoreGamesPandaLobbySwipeObject : MonoBehaviour, ISwipeableAnimationObject
    {
        public bool canBeSkipped()
        {
            return true;
        }
    }
}
