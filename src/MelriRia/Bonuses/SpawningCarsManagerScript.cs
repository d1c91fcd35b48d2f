/*
 * Spawns waves of cars on the three lane x positions read from the bonus script's anchors, as
 * children of this object. StartCarWaves launches the coroutine, which waits startWait and then
 * loops until game over. Each wave places one to three cars on consecutive lanes with wrap-around.
 * Each car is jittered by up to m_XOffset on x and picked at random from m_Cars.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses
{
    public class SpawningCarsManagerScript : MonoBehaviour
	{
        public float startWait;
        public float m_Ypos;
        public float m_XOffset;
        public float m_TimeBetweenCars;
        public float m_TimeBetweenWaves;
        public GameObject[] m_Cars;

        private float[] m_TrackXPosition;
        private float m_LeftMostTruckPos;
        private float m_MiddleTruckPos;
        private float m_RightMostTruckPos;
        private MonsterTruckBonusScript m_MonsterTruckBonusScript;

        void Start()
        {
            m_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
            m_TrackXPosition = new float[3];
            m_TrackXPosition[0] = m_MonsterTruckBonusScript.LeftMostTruckPos.position.x;
            m_TrackXPosition[1] = m_MonsterTruckBonusScript.MiddleTruckPos.position.x;
            m_TrackXPosition[2] = m_MonsterTruckBonusScript.RightMostTruckPos.position.x;
            if (m_Cars.Length == 0)
            {
                Debug.Log("No cars at the array (SpawningCarsManagerScript)");
            }
        }

        void Update()
        {
           
        }

        IEnumerator SpawnCarWaves()
        {
            yield return new WaitForSeconds(startWait);
            // Game over is checked once per wave, so a wave already under way finishes spawning.
            while (!m_MonsterTruckBonusScript.IsGameOver)
            {
                if (m_MonsterTruckBonusScript.isGameStarted)
                {
                    // Integer Random.Range excludes its max, so the count is 1 to 3 and the start
                    // lane 0 to 2; e.g. start 2 with 3 cars fills lanes 2, 0 and 1, so a wave
                    // never repeats a lane.
                    int randomNumOfCars = Random.Range(1, m_TrackXPosition.Length + 1);
                    int randomStartIndex = Random.Range(0, m_TrackXPosition.Length);
                    for (int newCarCount = 0; newCarCount < randomNumOfCars; newCarCount++)
                    {
                        Vector3 spawnPosition = new Vector3(Random.Range(-m_XOffset, m_XOffset) + m_TrackXPosition[(randomStartIndex + newCarCount) % m_TrackXPosition.Length], m_Ypos, transform.position.z);
                        GameObject car = Instantiate(m_Cars[Random.Range(0, m_Cars.Length)], spawnPosition, Quaternion.identity) as GameObject;
                        car.transform.parent = transform;
                        // Cars within a wave are spaced by m_TimeBetweenCars, and each wave ends
                        // with an extra m_TimeBetweenWaves pause.
                        yield return new WaitForSeconds(m_TimeBetweenCars);
                    }
                    yield return new WaitForSeconds(m_TimeBetweenWaves);
                }
            }
            yield break;
        }

        public void StartCarWaves()
        {
            StartCoroutine(SpawnCarWaves());
        }
    }
}
