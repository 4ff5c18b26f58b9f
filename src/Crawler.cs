/*
 * Moves an enemy that steers toward the player and pushes itself forward every frame, kills the
 * player on contact, and dies from particle hits, from Damage sent by the player's slash, or when
 * the game ends. OnEnable clears its velocity and flags, so each enabling starts it moving afresh.
 */
using UnityEngine;

public class Crawler : MonoBehaviour
{
    private Rigidbody r;
    private Transform t;

    public bool move;

    public float speed = 3;
    public float rotationSpeed = 2;
    public bool dead;

    private void Start()
    {
        r = GetComponent<Rigidbody>();
        t = GetComponent<Transform>();
        move = true;
    }

    void  OnEnable()
    {
        if (!r) r = GetComponent<Rigidbody>();
        
        r.velocity = Vector3.zero;
        r.angularVelocity = Vector3.zero;

        r.freezeRotation = true;

        move = true;
        dead = false;
    }
    
    void Update()
    {
        if(!GameManager.gameManager.inGame) return;
        
        if (!dead && GameManager.gameManager.gameOver)
        {
            Damage();
        }
        
        if (move)
        {
            Move();
            Rotate();
        }
    }

    private void Rotate()
    {
        Vector3 targetPos = GameManager.gameManager.player.GetPosition();

        Vector3 dir = targetPos - transform.position;

        float step = rotationSpeed * Time.deltaTime;

        // Turns at most rotationSpeed radians per second toward the player, so with the default 2
        // a half turn takes about 1.6 seconds.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, dir, step, 0f);
        Debug.DrawRay(transform.position,newDir*2,Color.red);
        
        transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void Move()
    {
        r.velocity = t.forward * speed;
    }

    private void OnParticleCollision(GameObject other)
    {
        Damage();
    }

    public void Damage()
    {
        if (dead) return;
        r.freezeRotation = false;
        // Knocks the body away from the player at an integer speed of 8 to 14 and lets it tumble
        // under random torque until Remove runs one second later.
        r.velocity += (t.position - GameManager.gameManager.player.GetPosition()).normalized *  Random.Range(8,15);
        r.AddTorque(Random.Range(0,10),Random.Range(0,10),Random.Range(0,10),ForceMode.Impulse);
        dead = true;
        move = false;
        StartCoroutine(Remove());
    }

    private System.Collections.IEnumerator Remove()
    {
        yield  return new WaitForSeconds(1);
        GameManager.gameManager.enemyBlood.Emit(t.position, 30);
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
