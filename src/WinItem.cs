using UnityEngine;
using MelriRia;

public class WinItem : MonoBehaviour
{
    /// <summary>
    /// A MonoBehaviour must not do real work in a constructor, since Unity creates the object
    /// itself.
    /// </summary>
    public WinItem()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
