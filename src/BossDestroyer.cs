using UnityEngine;

public class BossDestroyer : MonoBehaviour {

    void Update()
    {

        // The boss counts as dead once it has no children or its first child is no longer named Body.
        if (transform.childCount == 0 || transform.GetChild(0).name!="Body")
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<Done_GameController>().Invoke("BossDeath", 1);
            Destroy(gameObject);
        }

    }
}
