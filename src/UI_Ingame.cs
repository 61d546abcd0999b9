/*
 * Copies the stored MoneyCount pref into coinsText as its display text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Ingame : MonoBehaviour
{
    public Text coinsText;

    public void UpdateCoins()
    {
        coinsText.text = Eprefs.GetInt("MoneyCount").ToString();
    }
}
