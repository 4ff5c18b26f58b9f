using UnityEngine;

/// <summary>
/// Tower dropped from the sky. It falls, kills the player on contact and dies from any hit.
/// </summary>
public class Tower : MonoBehaviour
{
    private Rigidbody r;

    /// <summary>
    /// Reset for pooled reuse, so a recycled tower falls again from where it is placed.
    /// </summary>
    private void OnEnable()
    {
        if (!r) r = GetComponent<Rigidbody>();

        r.velocity = Vector3.zero;
    }

    void Update()
    {
        // Once the game is over, every live tower kills itself.
        if (GameManager.gameManager.gameOver)
        {
            Damage();
        }
    }

    private void OnParticleCollision(GameObject other)
    {
        Damage();
    }

    public void Damage()
    {
        GameManager.gameManager.enemyBlood.Emit(transform.position, 30);
        this.Recycle();
    }

    private void OnCollisionEnter(Collision hit)
    {
        if (hit.collider.CompareTag("Player"))
        {
            GameManager.gameManager.player.Death();
        }
    }
}
