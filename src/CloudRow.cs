/*
 * Gathers the Cloud children under this object and allows a single choice per round. The first
 * accepted press disables every cloud in the row, remembers the pressed one and reports the row
 * through onCloudSelect. Display then shows the win on that remembered cloud, so a selection must
 * have happened first.
 */
using UnityEngine;
using System;

public class CloudRow : MonoBehaviour {

	Cloud[] clouds;
	public Action<CloudRow> onCloudSelect;
	Cloud selectedCloud;

	void Awake(){
		clouds = GetComponentsInChildren<Cloud> ();

		foreach (Cloud c in clouds) {
			c.onCloudPress += OnCloudPressed;
		}
	}
	
	void OnCloudPressed(Cloud pressedCloud){
		
		foreach (Cloud c in clouds) {
			if(c != pressedCloud){
				c.Disable();
			}
		}
		pressedCloud.Disable ();
		this.selectedCloud = pressedCloud;
		onCloudSelect (this);
	}

	public void Display(int win){
		selectedCloud.Display (win);
	}

	public void Enable(){
		foreach (Cloud c in clouds) {
			c.Enable();
		}
	}

	public void Disable(){
		foreach (Cloud c in clouds) {
			c.Disable();
		}
	}

	public Cloud GetSelectedCloud(){
		return this.selectedCloud;
	}

	public Cloud[] getAllClouds () {
		return clouds;
	}

	public void ShowSelected(bool isEnabled) {
		foreach (Cloud c in clouds) {
			c.ShowSelected(isEnabled);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
