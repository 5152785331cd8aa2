/*
 * Destroys its own object once every child object under it is gone.
 */
using UnityEngine;

public class Boss2Destroyer : MonoBehaviour {

	void Update () {
        
        if(transform.childCount==0)
        Destroy(gameObject);
    }

}
