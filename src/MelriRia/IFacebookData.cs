/*
 * Stores a social account id and a flag recording whether the account was connected.
 */
using UnityEngine;

namespace MelriRia
{
    public interface IFacebookData
    {
        void setFacebookID(string fbid);

        string getFacebookID();

        bool didConnectToFB();

        void setDidConnectToFB(bool didConnectToFB);
    }
}
