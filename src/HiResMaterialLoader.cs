/*
 * Declares a MonoBehaviour whose Awake and Update methods do nothing.
 */
using UnityEngine;
		
public class HiResMaterialLoader : MonoBehaviour{
	void Awake(){

	}

	void Update () {

	}
}
