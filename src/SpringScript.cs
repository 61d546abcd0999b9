/*
 * Bounces the player when it enters this trigger: plays the spring animation, calls jump and plays
 * a sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;


public class SpringScript : MonoBehaviour
{
    public Animator Anim;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Contains("Player"))
        {
            // Only while falling or level; a rising player passes through.
            if (col.gameObject.GetComponent<Rigidbody2D>().velocity.y <= 0)
            {
                Anim.SetTrigger("spring");

                GameManager.Instance.player.jump(2.2f,0);


                MasterAudio.PlaySound("prugina");
            }
        }
    }
}
