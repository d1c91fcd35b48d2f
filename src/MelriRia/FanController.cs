/*
 * Relays finishedOpen calls to fanOpened, doing nothing while no callback is set.
 */
using UnityEngine;

namespace MelriRia
{
    public class FanController : MonoBehaviour
    {
        public System.Action fanOpened;
        public void finishedOpen()
        {
            if(fanOpened != null)
            {
                fanOpened();
            }
        }
    }
}
