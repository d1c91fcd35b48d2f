/*
 * Moves its object down by the bonus speed every physics step while the round is running, and
 * destroys it once it is at or below y -180. Speed is read once in Start, so later changes to the
 * bonus script's speed do not affect objects already in play.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckMovingObject : MonoBehaviour
	{
        private MonsterTruckBonusScript m_MonsterTruckBonusScript;
        private float m_Speed;

        void Awake()
        {
            m_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
        }
        // Use this for initialization
        void Start()
        {
            m_Speed = m_MonsterTruckBonusScript.Speed;
        }

        void FixedUpdate()
        {
            if (!MonsterTruckBonusScript.Instance().IsGameOver && MonsterTruckBonusScript.Instance().isGameStarted)
            {
                moveObject();
            }
        }

        private void moveObject()
        {
            // The check comes before the move, so an object can pass below -180 by up to one step
            // and is destroyed on the following step.
            if (gameObject.transform.position.y > -180)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - m_Speed, gameObject.transform.position.z);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
