using UnityEngine;

/// <summary>
/// The blood that every enemy sheds. It registers itself with the game manager on Start.
/// </summary>
public class EnemyBlood : MonoBehaviour
{
    public ParticleSystem particles;

    private void Start()
    {
        GameManager.gameManager.enemyBlood = this;
    }

    public void Emit(Vector3 position, int count)
    {
        particles.transform.position = position;
        particles.Emit(count);
    }
}
