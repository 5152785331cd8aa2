/*
 * Slides the background forward from its start position by a distance that grows with time and
 * wraps back to zero every tileSizeZ units.
 */
using UnityEngine;

public class Done_BGScroller : MonoBehaviour
{
    public float scrollSpeed;
    public float tileSizeZ;

    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        // For example, scrollSpeed -0.25 and tileSizeZ 30 at time 10 give Repeat(-2.5, 30) = 27.5.
        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
        transform.position = startPosition + Vector3.forward * newPosition;
    }
}
