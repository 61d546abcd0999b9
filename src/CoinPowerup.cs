/*
 * Coin pickup that counts a coin in GameManager, refreshes the in-game coin display, plays a sound
 * and starts its effect animation on contact with the player. While the coin is visible and the
 * player is flying, a coroutine pulls it toward the player and triggers that same pickup.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class CoinPowerup : MonoBehaviour
{

    bool for_the_player = false;
    private GameObject player;
    private bool _catched;

    public Animator CoinEffect;
    
    /// <summary>
    /// Clearing both flags lets a re-enabled coin be attracted and collected again.
    /// </summary>
    private void OnEnable()
    {
        _catched = false;
        for_the_player = false;
    }

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player")
		{
		    // Guards against counting twice, since the coroutine calls this on every step past
		    // 0.3.
		    if (_catched)
		        return;

		    _catched = true;
			GameManager.Instance.CoinUp();
			GameManager.Instance.ingamePanel.UpdateCoins();
			for_the_player = false;
			MasterAudio.PlaySound("coin");

            CoinEffect.SetInteger("state", 1);

        }

    }

    private void CreateEffect()
    {
        GameManager.Instance.AddInactiveCoin(gameObject);
    }

    void FixedUpdate () {

        if (!gameObject.GetComponent<Renderer>().isVisible)
            return;

		if (!for_the_player) {
			if (GameManager.Instance.player != null && GameManager.Instance.player.flying)
			{
                // ConnectToPlayer sets for_the_player before its first yield, so later frames
                // don't start it again.
                StartCoroutine ("ConnectToPlayer");
			}


		}
	}
		

	IEnumerator ConnectToPlayer ()
    {
		for_the_player = true;

		if (GameManager.Instance.player != null)
		{
            player = GameManager.Instance.player.gameObject;
		}

		for (float i = 0f; i <= 1; i += 0.01f) {
			yield return new WaitForSeconds (0.01f);
			gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, player.transform.position, i);
			if (i > 0.3f) {
				OnTriggerEnter2D (player.GetComponent<Collider2D> ());
			}
		}
	}
}
