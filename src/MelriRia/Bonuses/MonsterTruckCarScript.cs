/*
 * Handles one spawned car's collision. On its first trigger contact the car removes its collider
 * so it cannot score twice, shows smoke and the broken sprite, and takes the next point value from
 * the bonus script. A non-negative value is added to the score and shown; -1 means the results are
 * used up and ends the round unless the ending is already marked.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckCarScript : MonoBehaviour
	{
        public string m_DamagedCar;
        public string m_BrokenCar;

        private tk2dSprite carSprite;
        private MonsterTruckBonusScript m_MonsterTruckBonusScript;
        private int m_DamagedCarSptiteIndex;
        private int m_BrokenCarPriteIndex;
        private float m_Speed;

        private void Awake()
        {
            m_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
            carSprite = GetComponent<tk2dSprite>();
        }
        // Use this for initialization
        void Start()
        {
            // Sprite ids are looked up from the inspector names, and the car starts on the damaged
            // sprite.
            m_DamagedCarSptiteIndex = GetComponent<tk2dSprite>().GetSpriteIdByName(m_DamagedCar);
            m_BrokenCarPriteIndex = GetComponent<tk2dSprite>().GetSpriteIdByName(m_BrokenCar);
            carSprite.SetSprite(m_DamagedCarSptiteIndex);
            m_Speed = m_MonsterTruckBonusScript.Speed;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Removing the collider keeps this car from triggering a second score on later
            // contacts.
            Destroy(GetComponent<BoxCollider2D>());
            Vector3 target = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.001f);
            m_MonsterTruckBonusScript.ShowSmokePrticles(transform.position);

            carSprite.SetSprite(m_BrokenCarPriteIndex);
            // Each contact consumes one result entry whether or not it is used for points.
            int newValue = m_MonsterTruckBonusScript.GetNextValueOfPoints();
            if (newValue < 0)
            {
				if (m_MonsterTruckBonusScript.isGameOverAnimation) {
					return;
				}
                m_MonsterTruckBonusScript.EndBonus();
                return;
            }
            m_MonsterTruckBonusScript.AddPointsToScore(newValue);
            m_MonsterTruckBonusScript.ShowPointsAnimation(newValue);
        }
    }
}
