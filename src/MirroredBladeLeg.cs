using UnityEngine;

/// <summary>
/// The mirrored copy of the player. It stays inactive until Enable, then stands at the player's
/// position mirrored in the plane x = 0 and repeats his shots. A hit kills it and wins the game.
/// </summary>
public class MirroredBladeLeg : MonoBehaviour
{
    private Transform t;

    public ParticleSystem shotParticle;

    private void Start()
    {
        t = GetComponent<Transform>();
    }

    private void Update()
    {
        Vector3 pos = GameManager.gameManager.player.GetPosition();
        Vector3 dir = GameManager.gameManager.player.GetTransform().forward;
        pos.x = -pos.x;
        dir.x = -dir.x;
        t.position = pos;
        t.rotation = Quaternion.LookRotation(dir);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Shoot()
    {
        shotParticle.Play();
    }

    private void OnParticleCollision(GameObject other)
    {
        Damage();
    }

    public void Damage()
    {
        gameObject.SetActive(false);
        GameManager.gameManager.GameWon();
    }
}
