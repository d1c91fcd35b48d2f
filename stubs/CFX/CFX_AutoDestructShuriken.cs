// Stand-in of Cartoon FX's CFX_AutoDestructShuriken: destroys its GameObject once the ParticleSystem on it is no longer alive.
using System.Collections;
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(CheckIfAlive());
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            ParticleSystem ps = GetComponent<ParticleSystem>();
            if (ps == null || !ps.IsAlive(true))
            {
                Destroy(gameObject);
                yield break;
            }
        }
    }
}
