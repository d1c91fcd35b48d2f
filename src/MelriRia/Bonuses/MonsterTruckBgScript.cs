/*
 * Scrolls three stacked background pieces downward each physics step while the bonus round runs.
 * Any piece that reaches the lower bound wraps back to the top, so the strip appears endless.
 * Setup uses piece 1 as the anchor, puts piece 0 one sprite height above it and piece 2 one height
 * above that. The wrap distance is three heights.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckBgScript : MonoBehaviour
	{
        public GameObject[] m_BgParts;

        private float m_Speed;
        private MonsterTruckBonusScript m_MonsterTruckBonusScript;
        private float m_LowerBound;
        private float m_UpperYPos;
        private float m_Height;

        void Start()
        {
            m_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
            m_Speed = m_MonsterTruckBonusScript.Speed;
            setupBgPosition();
        }

        void FixedUpdate()
        {
            if (m_MonsterTruckBonusScript.isGameStarted && !m_MonsterTruckBonusScript.IsGameOver)
            {
                moveBg();
            }
        }

        private void setupBgPosition()
        {
            // Stacking and wrapping both use piece 0's sprite height for all three pieces.
            m_Height = m_BgParts[0].GetComponent<SpriteRenderer>().sprite.bounds.size.y;
            float yPos = m_Height + m_BgParts[1].transform.position.y;
            m_UpperYPos = yPos + m_BgParts[0].GetComponent<SpriteRenderer>().sprite.bounds.size.y;
            
            m_BgParts[0].transform.position = new Vector3(m_BgParts[1].transform.position.x, yPos, m_BgParts[1].transform.position.z);

            // The lower bound is one height below the anchor, e.g. anchor y 0 and height 100 give
            // pieces at 0, 100 and 200 and a bound of -100.
            yPos = -m_Height + m_BgParts[1].transform.position.y;
            m_LowerBound = yPos;
            
            m_BgParts[2].transform.position = new Vector3(m_BgParts[2].transform.position.x, m_UpperYPos, m_BgParts[2].transform.position.z);
        }

        private void moveBg()
        {
            foreach (GameObject objectPart in m_BgParts)
            {
                if (objectPart.transform.position.y <= m_LowerBound)
                {
                    // The jump up by three heights still applies this step's speed, which keeps
                    // the spacing: with height 100 and speed 2, a piece at -100 goes to 198 while
                    // the others reach -2 and 98. It lands exactly one height above the top piece.
                    objectPart.transform.position = new Vector3(objectPart.transform.position.x, objectPart.transform.position.y + m_Height * 3 - m_Speed, objectPart.transform.position.z);
                }
                else
                {
                    objectPart.transform.position = new Vector3(objectPart.transform.position.x, objectPart.transform.position.y - m_Speed, objectPart.transform.position.z);
                }
            }
        }
    }
}
