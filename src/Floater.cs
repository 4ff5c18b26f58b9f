/*
 * Drives a floating enemy that circles the world origin and, on a loop, stops, marks the player's
 * position with a line and half a second later freezes the player if still within 1.8 units of
 * that point. OnEnable restarts the loop; Damage, from particle hits, the player's slash or game
 * over, ends it and removes the enemy.
 */
using DG.Tweening;
using UnityEngine;

public class Floater : MonoBehaviour
{
    private Transform t;
    public Transform heart;
    public LineRenderer lineRenderer;
    public AudioSource shotSound;
    public bool dead;
    public Vector3 targetPos;
    public bool aim;
    public LayerMask rayMask;
    
    private void Start()
    {
        t = GetComponent<Transform>();
        heart.DOScale(.1f, 0.4f).SetEase(Ease.OutBack).SetLoops(-1,LoopType.Yoyo);
    }

    private void OnEnable()
    {
        move = false;
        dead = false;
        StartCoroutine(Sequence());
    }

    public bool move = true;
    
    // Update is called once per frame
    void Update()
    {
        // Circles the world's vertical axis through the origin at 10 degrees per second.
        if (move) t.RotateAround(Vector3.zero, Vector3.up*2, Time.deltaTime * 10);
        if (!dead && GameManager.gameManager.gameOver)
        {
            Damage();
        }

        if (lineRenderer.enabled)
        {
            lineRenderer.SetPosition(0,heart.position);
            lineRenderer.SetPosition(1,targetPos);
        }
    }

    private System.Collections.IEnumerator Sequence()
    {
        while (!dead)
        {
            lineRenderer.widthMultiplier = 0.05f;
            move = true;
            lineRenderer.enabled = false;
            yield return new WaitForSeconds(5);

            shotSound.Play();
            
            lineRenderer.enabled = true;
            
            move = false;
            // The target is locked here, so the player can leave the 1.8-unit sphere during the
            // half-second warning.
            targetPos = GameManager.gameManager.player.GetPosition() + new Vector3(0,1,0);
            yield return new WaitForSeconds(0.5f);
            Attack();
            // Shows the beam at full width for 0.05 seconds and a frame before the next pass hides
            // it; one cycle lasts about 5.55 seconds.
            lineRenderer.widthMultiplier = 1f;
            yield return new WaitForSeconds(0.05f);
            yield return null;
        }
    }

    void Attack()
    {
        Collider[] cols = Physics.OverlapSphere(targetPos, 1.8f, rayMask);

        for (int i = 0; i < cols.Length; i++)
        {
            Collider col = cols[i];
            if (col.CompareTag("Player"))
            {
                GameManager.gameManager.player.Freeze();
            }
        }
    }

    private void OnParticleCollision(GameObject other)
    {
        Damage();
    }

    void Damage()
    {
        dead = true;
        move = false;
        GameManager.gameManager.enemyBlood.Emit(t.position, 30);
        this.Recycle();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(targetPos, 1.8f);
    }
}
