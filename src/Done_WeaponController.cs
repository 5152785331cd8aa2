/*
 * Fires shot from shotSpawn repeatedly, first after delay seconds and then every fireRate seconds.
 */
using UnityEngine;

public class Done_WeaponController : MonoBehaviour
{
    public GameObject shot;
    public Transform shotSpawn;
    public float fireRate;
    public float delay;

    void Start ()
    {
		InvokeRepeating ("Fire", delay, fireRate);
    }

	void Fire ()
	{
        Instantiate(shot, shotSpawn.position, shotSpawn.rotation);
        // The sound restarts only once it has finished, so rapid fire does not cut it off.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        }
	}
}
