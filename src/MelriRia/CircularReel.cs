using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// This class controle a circular reel in Golden Reels game, 
    /// it keep track of the symbols on the reel and its current rotation.
    /// </summary>
    public class CircularReel : MonoBehaviour
    {
        float m_RotationX;
        float m_RotationY;
        float m_RotationZ;

        [SerializeField]
        GameObject[] m_Symbols;

        public int Size
        {
            get { return m_Symbols.Length; }
        }

    	void Start ()  
        {
    	}
    	
    	void Update () 
        {
           
    	}

        public GameObject getSymbolObject(int index)
        {
            if (index < 0)
            {
                // Wraps negative indexes, e.g. Size 8 and index -3 gives 8 + (-3) = 5. An exact
                // multiple such as -8 wraps to 0.
                index = (Size + (index % Size)) % Size;
            }
            else
            {
                index = index % Size;
            }
            return m_Symbols[index];
        }

        public float RotationX
        {
            get { return m_RotationX; }
            // Sets local rotation about X alone, replacing any rotation on the other axes.
            set { transform.localRotation = Quaternion.AngleAxis(value, Vector3.right); m_RotationX = value; }
        }

        public float RotationY
        {
            get { return m_RotationY; }
            // Sets world rotation about the object's current up axis, so the result depends on its
            // rotation at that moment.
            set { transform.rotation = Quaternion.AngleAxis(value, transform.up); m_RotationY = value; }
        }

        void Destroy()
        {
            Go.killAllTweensWithTarget(this);
        }

        void OnDestroy()
        {
            Destroy();
        }
    }
}
