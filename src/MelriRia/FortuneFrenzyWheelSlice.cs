/*
 * Holds a slice label: the score setter stores the value and writes it into m_Text, so m_Text must
 * be assigned before score is set.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class FortuneFrenzyWheelSlice : MonoBehaviour
    {
        public TextMeshPro m_Text;
        int m_Score;
       
        public int score
        { 
            get { return m_Score; }
            set { m_Score = value; m_Text.text = m_Score.ToString(); }
        }

        void Awake()
        {
            
        }
    }
}
