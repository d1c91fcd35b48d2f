using System.Collections.Generic;
using UnityEngine;

//Symbol Object Pool use to reduce the amount of Instantiate() and Destory() calls
//Instead a Symbol will be returned from the pool with a Reset() function called on it
//The Symbols will be declared enabled=flase if not used - and enabled when requested

public class SymbolsPool : MonoBehaviour
{
    // holds the symbol objects
    private Queue<GameObject> _symbolObjectsQueue = new Queue<GameObject>();

    // all symbols will be children of this gameobject
    private GameObject _poolObjectsGroup;

    public void Construct(string resourceRequestTag, int initialPoolSize)
    {
        // Pooled objects sit under this holder so that inactive symbols stay out of the reel
        // hierarchy.
        _poolObjectsGroup = new GameObject("PoolObjectsGroup");
        _poolObjectsGroup.transform.parent = transform;

        //Load prefabs that we have as children in resources
        GameObject _symbolObject = ResourceManager.sharedManager.LoadPrefab("Symbol", resourceRequestTag);

        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject gameObjectInstance = (GameObject) GameObject.Instantiate(_symbolObject);
            gameObjectInstance.transform.parent = _poolObjectsGroup.transform;
            gameObjectInstance.SetActive(false);
            _symbolObjectsQueue.Enqueue(gameObjectInstance);
        }
    }

    public Symbol InstantiateSymbol(string resourceRequestTag)
    {
        GameObject instanceGameObject;
        // An empty pool grows on demand. New objects get no pool parent until they are returned.
        if (_symbolObjectsQueue.Count == 0)
        {
            GameObject _symbolObject = ResourceManager.sharedManager.LoadPrefab("Symbol", resourceRequestTag);
            instanceGameObject = (GameObject) GameObject.Instantiate(_symbolObject);
        }
        else
        {
            instanceGameObject = _symbolObjectsQueue.Dequeue();
            instanceGameObject.SetActive(true);
        }
        Symbol symbolComponent = instanceGameObject.GetComponent<Symbol>();
        // Reset also reactivates the object and clears old animation state.
        symbolComponent.Reset();
        return symbolComponent;
    }

    public void DestroySymbol(GameObject symbolObject)
    {
        // Nothing stops the same object from being enqueued twice, which would hand it out to two
        // users.
        _symbolObjectsQueue.Enqueue(symbolObject);
        symbolObject.SetActive(false);
        symbolObject.transform.parent = _poolObjectsGroup.transform;
    }
}
