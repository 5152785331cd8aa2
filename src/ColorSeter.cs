/*
 * Keeps a label's colour matched to its button each frame: the button's disabled colour while it
 * is not interactable, its normal colour otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSeter : MonoBehaviour {

    public Button btn;
    public Text txt;

	void Update () {

        if (!btn.interactable)
        {
            // Compared first so the colour is written only when it differs.
            if (txt.color!=btn.colors.disabledColor)
            txt.color = btn.colors.disabledColor;
        }

        if (btn.interactable)
        {
            if (txt.color != btn.colors.normalColor)
            txt.color = btn.colors.normalColor;
        }

    }
}
