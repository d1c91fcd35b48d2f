/*
 * One slot of the scrolling trail. Its content is parented under pivotContentObject, and
 * BonanzaTrailScrollableContent changes pivotIndex when the slot wraps around.
 */
using UnityEngine;

namespace MelriRia
{
    public class BonanzaTrailScrollableContentPivot : MonoBehaviour{
        public GameObject pivotContentObject;
        public int pivotIndex;
        private Transform mContent;
        
        void Awake(){
            // GetComponentsInChildren returns the pivot's own transform first, so index 1 is the
            // first transform below it.
            pivotContentObject = pivotContentObject ?? GetComponentsInChildren<Transform>()[1].gameObject;
        }

        void Start () {
            
        }
        
        void Update () {
            
        }
        
        public void setContent(Transform content){
            mContent = content;
            // Passing false keeps the content's local position, rotation and scale relative to its
            // new parent.
            content.SetParent(pivotContentObject.transform,false);
        }
        
        public void resetContent(Transform content){
            // Destroys the content last given to setContent, if it still exists.
            if(mContent){
                Destroy(mContent.gameObject);
            }
        }
    }
}
