/*
 * Each physics step, enables the button only while the player's sbCount is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShotDisabler : MonoBehaviour {
    public Done_PlayerController pc;
    public Button bt;
	void FixedUpdate () {
        if(pc.sbCount <= 0)
        {
            bt.interactable = false;
        }else if(pc.sbCount > 0)
        {
            bt.interactable = true;
        }	
	}
}
