/*
 * Holds an array of layer objects and returns it on request.
 */
using UnityEngine;

public class NightOfTheWolfBonusPicture : MonoBehaviour {

    public GameObject[] Layers;

    public GameObject[] getLayers()
    {
        return Layers;
    }
}
