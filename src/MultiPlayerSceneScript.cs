/*
 * On scene start, reads KGS.MultiPlayerLevelName and turns on the map, waypoint set and
 * start-point set at the index that matches "Level1" to "Level5" (indices 0 to 4), turning off the
 * other four of each kind. The three lists are matched by index and each needs at least five
 * elements. Any other level name matches no case, so every object keeps its state from the scene.
 * Once PlayerCalculations.IsRaceFinished becomes true, Update hides all five maps on every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPlayerSceneScript : MonoBehaviour {

	public List<GameObject> MapObjects;
	public List<GameObject> WayPointObjects;
	public List<GameObject> StartPointObjects;
	// Use this for initialization
	void Start () {
		// The level name maps to index N-1 for "LevelN": for example, "Level3" enables element 2
		// of all three lists and disables elements 0, 1, 3 and 4.
		switch(KGS.MultiPlayerLevelName){
		case "Level1":
		   // The bound is fixed at five, so a list with fewer elements makes the List indexer
		   // throw ArgumentOutOfRangeException.
		   for (int i=0; i<5; i++) {
				if(i==0){
					MapObjects[i].SetActive(true);
					WayPointObjects[i].SetActive(true);
					StartPointObjects[i].SetActive(true);
					}
				else{
					MapObjects[i].SetActive(false);
					WayPointObjects[i].SetActive(false);
					StartPointObjects[i].SetActive(false);
				}
			}
			break;
		case "Level2":
			for (int i=0; i<5; i++) {
				if(i==1){
					MapObjects[i].SetActive(true);
					WayPointObjects[i].SetActive(true);
					StartPointObjects[i].SetActive(true);
				}
				else{
					MapObjects[i].SetActive(false);
					WayPointObjects[i].SetActive(false);
					StartPointObjects[i].SetActive(false);
				}
			}
			break;
		case "Level3":
			for (int i=0; i<5; i++) {
				if(i==2){
					MapObjects[i].SetActive(true);
					WayPointObjects[i].SetActive(true);
					StartPointObjects[i].SetActive(true);
				}
				else{
					MapObjects[i].SetActive(false);
					WayPointObjects[i].SetActive(false);
					StartPointObjects[i].SetActive(false);
				}
			}
			break;
		case "Level4":
			for (int i=0; i<5; i++) {
				if(i==3){
					MapObjects[i].SetActive(true);
					WayPointObjects[i].SetActive(true);
					StartPointObjects[i].SetActive(true);
				}
				else{
					MapObjects[i].SetActive(false);
					WayPointObjects[i].SetActive(false);
					StartPointObjects[i].SetActive(false);
				}
			}
			break;
		case "Level5":
			for (int i=0; i<5; i++) {
				if(i==4){
					MapObjects[i].SetActive(true);
					WayPointObjects[i].SetActive(true);
					StartPointObjects[i].SetActive(true);
				}
				else{
					MapObjects[i].SetActive(false);
					WayPointObjects[i].SetActive(false);
					StartPointObjects[i].SetActive(false);
				}
			}
			break;
}
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame. While the flag stays true the same five SetActive(false) calls
		// repeat, and waypoints and start points are left as they are.
		if(PlayerCalculations.IsRaceFinished)
		{
			for (int i=0; i<5; i++) {
				MapObjects[i].SetActive(false);
			}
		}
	}
}
