/*
 * Sets the Rigidbody to a constant forward velocity of speed once, at start.
 */
using UnityEngine;

public class Done_Mover : MonoBehaviour
{
    public float speed;
    
    void Start()
    {
        GetComponent<Rigidbody>().velocity = transform.forward * speed;
    }
}
