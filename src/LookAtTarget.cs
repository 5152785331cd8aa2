/*
 * Turns to face a target every frame; the target defaults to the object tagged Player.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour {

    public Transform target;

	void Start () {

        if (target == null)
            target = GameObject.FindGameObjectWithTag("Player").transform;
	
	}
	
	void Update () {

        transform.LookAt(target);

	}
}
