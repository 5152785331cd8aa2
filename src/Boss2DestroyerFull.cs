/*
 * Once no children remain, asks the game controller to run BossDeath one second later, then
 * destroys its own object.
 */
using UnityEngine;

public class Boss2DestroyerFull : MonoBehaviour {

    void Update () {
        
        if(transform.childCount==0)
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<Done_GameController>().Invoke("BossDeath", 1);
            Destroy(gameObject);
        }

    }
}
