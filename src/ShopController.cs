/*
 * Handles shop purchases. Each handler checks money and any limit, applies its effect through the
 * player or game controller, and takes the cost off by passing a negative amount to AddMoney. It
 * then calls pause.ClickShop, which refreshes the buttons and toggles the open shop closed.
 * EnableEvent sets each button's interactable from the same conditions, works out the weapon
 * upgrade price and writes all prices into the labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {

    public Done_GameController gc;
    public PauseController pause;
    public Done_PlayerController pc;
    public GameObject Enemies;
    public Button WUButton, DAButton, HButton, SBButton, SHButton;
    public Text WUText, DAText, HText, SBText, SHText;
    /// <summary>
    /// WUCost is overwritten by EnableEvent, so WUClick charges whatever price was last shown.
    /// </summary>
    private int WUCost = 2000, DACost = 4000, HCost = 500, SBCost = 1000, SHCost = 1500;

	public void WUClick()
    {
        // Weapon count is capped at 3.
        if (pc.WeaponCount < 3 && gc.money >= WUCost)
        {
            pc.WeaponCount++;
            pc.Reload();
            gc.AddMoney(-WUCost);
            pause.ClickShop();
        }
    }

    public void HClick()
    {
        if (pc.hp < 6 && gc.money >= HCost)
        {
            pc.TakeHealth();
            gc.AddMoney(-HCost);
            pause.ClickShop();
        }
    }

    public void DAClick()
    {
        if (gc.money >= DACost)
        {
            for(int i = 0; i < Enemies.transform.childCount; i++)
            {
                // Only children that have Done_DestroyByContact are killed; others are left alone.
                if(Enemies.transform.GetChild(i).GetComponent<Done_DestroyByContact>() != null)
                {
                    Enemies.transform.GetChild(i).GetComponent<Done_DestroyByContact>().Die();
                }
            }
            gc.AddMoney(-DACost);
            pause.ClickShop();
        }
    }

    public void SBClick()
    {
        if (gc.money >= SBCost)
        {
            // Each purchase adds 5 to sbCount; ShotDisabler enables its button while sbCount is
            // above 0.
            pc.sbCount += 5;
            gc.AddMoney(-SBCost);
            pause.ClickShop();
        }
    }

    public GameObject Shield;

    public void SHClick()
    {
        if (gc.money >= SHCost)
        {
            Shield.SetActive(true);
            gc.AddMoney(-SHCost);
            pause.ClickShop();
        }
    }

    public void EnableEvent()
    {
        if(gc.money >= WUCost && pc.WeaponCount < 3)
        {
            WUButton.interactable = true;
        }
        if (gc.money < WUCost || pc.WeaponCount >=3)
        {
            WUButton.interactable = false;
        }
        if (gc.money >= HCost && pc.hp < 6)
        {
            HButton.interactable = true;
        }
        if (gc.money < HCost || pc.hp >= 6)
        {
            HButton.interactable = false;
        }
        if (gc.money >= DACost)
        {
            DAButton.interactable = true;
        }
        if (gc.money < DACost)
        {
            DAButton.interactable = false;
        }
        if (gc.money >= SBCost)
        {
            SBButton.interactable = true;
        }
        if (gc.money < SBCost)
        {
            SBButton.interactable = false;
        }
        // The shield can't be bought again while it is already active.
        if (gc.money >= SHCost && !Shield.activeSelf)
        {
            SHButton.interactable = true;
        }
        if (gc.money < SHCost || Shield.activeSelf)
        {
            SHButton.interactable = false;
        }

        // The first upgrade (1 weapon) costs 2000, and any other count costs 4000; for example,
        // going from 2 weapons to 3 costs 4000.
        if(pc.WeaponCount == 1)
        {
            WUCost = 2000;
        }else
        {
            WUCost = 4000;
        }

        WUText.text = WUCost.ToString();
        DAText.text = DACost.ToString();
        HText.text = HCost.ToString();
        SBText.text = SBCost.ToString();
        SHText.text = SHCost.ToString();
    }
}
