/*
 * Spins the object each frame by rotation times speed, per second, scaled by 100.
 */
using UnityEngine;

public class rotator : MonoBehaviour
{
    public Vector3 rotation;
    public float speed = 5;

    void Update()
    {
        transform.Rotate(rotation * speed * Time.deltaTime * 100);

    }
}
