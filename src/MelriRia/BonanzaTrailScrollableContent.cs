/*
 * Turns horizontal touch or mouse drags into rotation of the child pivots about z. Awake collects
 * the pivots, and Update sends each frame's drag delta to OnScrollDelta. OnScrollDelta adds the
 * delta to m_Scroll, clamps the total, and turns every pivot by the amount actually applied. A
 * pivot that swings past the visible band is rotated 160 degrees back to the other end and its
 * pivotIndex moves by 4. OnPivotReset then reports that pivot so a listener can give it content
 * for its new index.
 */
using UnityEngine;
using System;

namespace MelriRia
{
    public class BonanzaTrailScrollableContent : MonoBehaviour{
        public Action<BonanzaTrailScrollableContentPivot> OnPivotReset; 
        public int contentSize = 4;
        public float pivotSpaceAngles = 40f;
        private float m_Scroll = 0.0f;
        private BonanzaTrailScrollableContentPivot[] m_Pivots;
        private Vector2 m_CurrentSwipe = Vector2.zero;
        private Vector2 m_LastSwipe = Vector2.zero;
        private bool m_SwipeActive = false;

        void Awake(){
            m_Pivots = GetComponentsInChildren<BonanzaTrailScrollableContentPivot>();
            Debug.Log(m_Pivots.Length);
        }

        void Start () {
            
        }
        
        void Update () {
            if(Input.touches.Length > 0){
                m_CurrentSwipe = Input.GetTouch(0).position;
                // Only Moved counts as swiping, so a held but still finger adds no delta.
                m_SwipeActive = Input.GetTouch(0).phase == TouchPhase.Moved;
            }else{
                m_CurrentSwipe = Input.mousePosition;
                m_SwipeActive = Input.GetMouseButton(0);
            }
            
            if(m_SwipeActive){
                OnScrollDelta(m_CurrentSwipe - m_LastSwipe);
            }
            
            // This is stored every frame, even when no drag is active, so the first drag frame
            // measures from the previous frame's position.
            m_LastSwipe = m_CurrentSwipe;
        }
        
        public BonanzaTrailScrollableContentPivot[] getContentPivots(){
            return m_Pivots;
        }
        
        void OnDisable(){
        }
        
        private void OnScrollDelta(Vector2 delta){
            // Maps pixels to degrees. A leftward drag of 1137 px (delta.x = -1137) gives +40
            // degrees, and a rightward drag gives a negative value.
            float deltaAngles = 40f * (-delta.x / 1137);
            
            // The total is clamped to 0..contentSize*pivotSpaceAngles, which is 0..160 with the
            // defaults. The delta is then recomputed from the clamp. For example, m_Scroll 150
            // plus 20 clamps to 160, so the pivots turn by only 10.
            float scroll = Mathf.Clamp((deltaAngles + m_Scroll), 0, contentSize * pivotSpaceAngles);
            
            deltaAngles = scroll - m_Scroll;
            
            m_Scroll = scroll;
            foreach(BonanzaTrailScrollableContentPivot obj in m_Pivots){
                obj.transform.Rotate(0,0,deltaAngles);
                // eulerAngles.z lies in 0..360, so the band from 80 to 260 catches a pivot turned
                // more than 80 degrees either way from zero.
                if(obj.transform.localRotation.eulerAngles.z > 80){
                    if(obj.transform.localRotation.eulerAngles.z < 260){
                        if(deltaAngles > 0){
                            // Scrolling forward moves the pivot four 40-degree slots back and
                            // raises its index by 4. Scrolling backward does the reverse.
                            obj.pivotIndex += 4;
                            obj.transform.Rotate(new Vector3(0, 0, -160));
                        }else{
                            obj.pivotIndex -= 4;
                            obj.transform.Rotate(new Vector3(0, 0, 160));
                        }
                        // Listeners get the pivot after its index and rotation have changed.
                        if(OnPivotReset != null){
                            OnPivotReset(obj);
                        }
                    }
                }
            }
            
        }
    }
}
