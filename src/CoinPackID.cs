/*
 * A Unity component that holds a coin pack id, set only through setCoinPackID.
 */
using UnityEngine;

public class CoinPackID : MonoBehaviour
{
    #region Properties

    public string coinPackID { get; private set; }

    #endregion

    public void setCoinPackID(string coinPackID)
    {
        this.coinPackID = coinPackID;
    }
}
