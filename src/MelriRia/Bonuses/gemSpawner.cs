/*
 * Spawns gems in pairs, one per direction, every 0.8 s while the controller's time is above zero.
 * Each new gem is placed at its side's start point, parented here, subscribed to RemoveGemFromList
 * and added to the controller's count. It is then started along its side's three points. The
 * enumerator is created once in Awake and runs only when BeginSpawn starts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses {
	public class GemSpawner : MonoBehaviour {
		public static GemSpawner instance;

		public GameObject ltrGem;
		public GameObject rtlGem;
		
		public Transform LTRStartPoint;
		public Transform RTLStartPoint;
		public Transform LTRPointA;
		public Transform LTRPointB;
		public Transform LTRPointC;
		public Transform RTLPointA;
		public Transform RTLPointB;
		public Transform RTLPointC;
		
		private List< Vector3 > ltrVectorPoints;
		private List< Vector3 > rtlVectorPoints;
		
		private int[] coinsScores = new int[]{1,2,5,10,25};
		private System.Collections.IEnumerator spawn;
		
		void Awake () {
			GemSpawner.instance = this;
			spawn = Spawn();
		}
		
		void Start () {
			
		}
		
		void Update () {
			
		}
		
		private IEnumerator Spawn() {
            // Time is checked only after each 0.8 s wait, so gems from the last pass can still be
            // flying when time hits zero; the end routine waits for them through the gem count.
            while (spaceGemController.instance.time > 0) {

                GameObject newLtrGem = Instantiate(this.ltrGem) as GameObject;
                GameObject newRtlGem = Instantiate(this.rtlGem) as GameObject;
                newLtrGem.transform.position = this.LTRStartPoint.position;
                newRtlGem.transform.position = this.RTLStartPoint.position;
                newLtrGem.transform.parent = this.transform;
                newRtlGem.transform.parent = this.transform;
                // Subscribing and counting before StartTween keeps the count in step with every
                // gem that is later destroyed.
                newLtrGem.GetComponent<GemObject>().gemDestoryed += spaceGemController.instance.RemoveGemFromList;
                newRtlGem.GetComponent<GemObject>().gemDestoryed += spaceGemController.instance.RemoveGemFromList;
                spaceGemController.instance.AddGemToList(newLtrGem);
                spaceGemController.instance.AddGemToList(newRtlGem);
                GemObject gemScript = newLtrGem.GetComponent<GemObject>();
                gemScript.StartTween(LTRPointA.position,LTRPointB.position,LTRPointC.position);
                GemObject gem2Script = newRtlGem.GetComponent<GemObject>();
                gem2Script.StartTween(RTLPointA.position,RTLPointB.position,RTLPointC.position);
                yield return new WaitForSeconds(.8f);

            }

		}
		
		public void BeginSpawn() {
			this.StartCoroutine(this.spawn);
		}

		private void generateGem(){

		}

    	
    }
}
