/*
 * Destroys anything that leaves its trigger volume. Each escaping enemy costs five points through
 * the game controller and is also counted, and in the no-bolts mode that count is shown as the
 * score on two labels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Done_DestroyByBoundary : MonoBehaviour
{
    private Done_GameController gc;
    private int count;
    public bool WithOutBolts;
    public Text text;
    public Text goText;

    void Start()
    {
        var go = GameObject.FindGameObjectWithTag("GameController");

        gc = go.GetComponent<Done_GameController>();
    }

    void FixedUpdate()
    {
        // The label is rewritten from count every physics step, not only when an enemy escapes.
        if (WithOutBolts)
        {
            text.text = "Score: " + count;
            goText.text = text.text;
        }
    }

    void OnTriggerExit(Collider other)
    {
        
        if (other.CompareTag("Enemy"))
        {
            gc.AddScore(-5);
            count++;
        }
        Destroy(other.gameObject);
    }
}
