/*
 * Holds the score and contest state; CoinUp adds one to the MoneyCount pref, AddInactiveCoin
 * deactivates a coin and keeps it in inactiveCoins, and SetConcursModeAndPlay zeroes the score and
 * shows the in-game panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public Player player;
    public UI_Ingame ingamePanel;
    public int score;
    public int ConcursStage;
    public bool ConcursMode;

    public List<GameObject> inactiveCoins = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    public void CoinUp()
    {
        Eprefs.UpdateInt("MoneyCount", 1);
    }

    public void AddInactiveCoin(GameObject coin)
    {
        coin.SetActive(false);
        inactiveCoins.Add(coin);
    }

    public void SetConcursModeAndPlay(bool concursMode)
    {
        ConcursMode = concursMode;
        score = 0;
        ingamePanel.gameObject.SetActive(true);
    }
}
