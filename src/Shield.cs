/*
 * Runs a timed shield that turns itself off when its 20 second timer runs out or after 5 calls to
 * TakeDamage. Die spawns the particle effect and resets the timer and HP, so turning the shield on
 * again starts it fresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Shield : MonoBehaviour
{
    public int HP = 5;
    public GameObject particle;
    public float timer = 20;
    public Text text;

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }

        if (timer <= 0)
        {
            Die();
        }
    }

    void FixedUpdate()
    {
        // Convert.ToInt32 rounds to the nearest integer, so 19.6 seconds shows as 20.
        text.text = Convert.ToInt32(timer).ToString();


    }

    public void TakeDamage()
    {
        HP--;
        if (HP <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        Instantiate(particle, transform.position, transform.rotation);
        timer = 20;
        HP = 5;
        text.text = "0";
        gameObject.SetActive(false);
    }
}
