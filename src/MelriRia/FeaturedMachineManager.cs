/*
 * Fetches the names of featured machines from the server and stores them in unlockedMachines,
 * which starts as an empty array and is replaced only when a response parses with a "machines"
 * string array. Callers assign onGetFeaturedMachinesSuccess and onFailure before calling
 * getFeaturedMachineFromServer; either a parse failure or a request error raises onFailure. A
 * response whose text is null raises neither callback and leaves the list unchanged.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public class FeaturedMachineManager {

		public const string SAVE_STRING_PREFIX = "featured_";
		
		

		public string[] unlockedMachines{
			get;
			private set;
		}
		
		public FeaturedMachineManager(){
			unlockedMachines = new string[0];
		}
		
		
		public Action onGetFeaturedMachinesSuccess;
		public Action onFailure;
        
		public void getFeaturedMachineFromServer(IPlayer player) {
			ServerRequest request = Reporter.getStandardServerRequest (player);
			
			request.sendRequest("getfeaturedmachine.php", /* path to scriptName */
			                    (ServerResponse www) => {
									if(www.text != null) {
										JSONObject parsedResponse = new JSONObject(www.text, false);
										bool flag = true;
										string[] result;
										
										flag = parsedResponse.GetStringArraySafe (out result, "machines") ? flag : false;
										if(flag){
											unlockedMachines = result; 
											if(onGetFeaturedMachinesSuccess != null){
												onGetFeaturedMachinesSuccess();
											}
										}else{
											if(onFailure != null){
												onFailure(); 
											}
										}
									}
				                },
			                    (ServerResponse www) => {
									//we just fail silently, no need to face the user with this
									if(onFailure != null){
										onFailure(); 
									}
				                }
				);
		}
	}
}
