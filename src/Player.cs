/*
 * Holds a flying flag; jump sets the body's vertical velocity to force, keeping x.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public bool flying;

    public void jump(float force, int jumpType)
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(body.velocity.x, force);
    }
}
