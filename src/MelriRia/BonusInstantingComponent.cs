/*
 * On Start, loads and instantiates the machine's bonus prefab, turns off its instructions, and
 * passes it the tag and denomination. It then starts the bonus with the set win.
 */
using UnityEngine;

namespace MelriRia{
	public class BonusInstantingComponent : MonoBehaviour{
		
		public string machineTag;
		public int win;
		public int LOWEST_BONUS_DENOMINATION;
		// Use this for initialization
		void Start () {
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("bonus", machineTag);
			GameObject obj = GameObject.Instantiate<GameObject>(prefab);
			IBonus bonus = obj.GetComponent<AbstractBonus>();
			Screen screen = obj.GetComponent<Screen>();

			
			bonus.ShouldShowInstructions = false;
			bonus.SetResourceRequestTag(machineTag);
			bonus.SetBonusDenominator(LOWEST_BONUS_DENOMINATION);
			
			// The completion callback ignores the final win amount.
			bonus.StartBonus(win, delegate(int winAmount) {});
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		static private System.Action<int> bta;
	}
	
}
