/*
 * Drives the player: FixedUpdate turns it with horizontal mouse motion and sets its velocity from
 * the movement axes, Update handles the shot and slash buttons and the slash hit test, and
 * LateUpdate tilts the camera aim with vertical mouse motion. All three stop while inControl is
 * false, as during a freeze or after death. Start registers it as GameManager's player, whose
 * position the enemies steer toward and aim at.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class BladeLeg : MonoBehaviour
{
    private Rigidbody r;
    private Transform t;
    private Animator animator;
    public bool god;
    private bool dead;
    public bool frozen;

    public LayerMask slashLayerMask;
    public bool slashing;
    /// <summary>
    /// Colliders already hit by the current slash, so each gets Damage only once per slash;
    /// SlashStart empties the list.
    /// </summary>
    public List<Collider> slashedStuff = new List<Collider>();
    public bool inControl = true;

    public ParticleSystem shotParticle;
    public CinemachineVirtualCamera cam;
    public MuzzlleFlash muzzleFlash;
    public AudioSource shotgunSound;
    
    private Animator camAnimator;

    public float movementSpeed = 5;
    public float rotationSpeed = 3;

    public float slashDistance = 1;
    public float slashSize = 0.3f;

    /// <summary>
    /// Seconds until either attack is allowed again; Shoot and Slash both set it to 0.5, so the two
    /// share one cooldown.
    /// </summary>
    private float shootDelay;

    private void Start()
    {
        r = GetComponent<Rigidbody>();
        t = GetComponent<Transform>();
        camAnimator = cam.GetComponent<Animator>();
        animator = GetComponent<Animator>();

        GameManager.gameManager.player = this;
    }

    private void FixedUpdate()
    {
        if(!inControl) return;
        
        Rotation();
        Movement();
    }

    private void Update()
    {
        if(!inControl) return;
        
        // Fire1 is checked first and Shoot resets the delay, so pressing both buttons in the same
        // frame only shoots.
        if (Input.GetButtonDown("Fire1") && shootDelay <= 0)
        {
            Shoot();
        }

        if (Input.GetButtonDown("Fire2") && shootDelay <= 0)
        {
            Slash();
        }

        if (shootDelay > 0) shootDelay -= Time.deltaTime;
        
        if (slashing)
        {
            // Sampled every frame of the slash window; with the defaults the sphere sits 1 unit
            // ahead of the character with radius 0.3.
            Collider[] cols = Physics.OverlapSphere(t.position + t.forward * slashDistance, slashSize, slashLayerMask);

            for (int i = 0; i < cols.Length; i++)
            {
                Collider col = cols[i];
                if (!slashedStuff.Contains(col))
                {
                    slashedStuff.Add(col);
                    col.SendMessage("Damage");
                }
            }
        }
    }

    private void LateUpdate()
    {
        if(!inControl) return;
        
        CamMovement();
    }

    private void CamMovement()
    {
        CinemachineComposer composer = cam.GetCinemachineComponent<CinemachineComposer>();

        Vector3 offset = composer.m_TrackedObjectOffset;

        offset.y += Input.GetAxis("Mouse Y") * 3 * Time.deltaTime;

        // Keeps the tracked height within 1 to 2.5, so the aim value set below runs from 0 to 1.5.
        if (offset.y > 2.5f) offset.y = 2.5f;
        else if (offset.y < 1f) offset.y = 1f;

        composer.m_TrackedObjectOffset = offset;

        animator.SetFloat("aim",offset.y-1);
    }

    private void Movement()
    {
        Vector3 Move = new Vector3();

        Move.x = Input.GetAxis("Horizontal") * movementSpeed;
        Move.z = Input.GetAxis("Vertical") * movementSpeed;

        // Converts the local input to world space so forward follows the facing; the whole
        // velocity, vertical part included, is replaced each physics step.
        Move = t.TransformDirection(Move);
        
        r.velocity = Move;
    }

    private void Rotation()
    {
        Vector3 rot = t.rotation.eulerAngles;

        rot.y += Input.GetAxis("Mouse X") * rotationSpeed * Time.deltaTime;

        t.rotation = Quaternion.Euler(rot);
    }

    private void Slash()
    {
        shootDelay = 0.5f;
        animator.SetTrigger("slash");

        // SlashStart runs at once and SlashEnd 0.3 seconds later, which gives Update its hit
        // window.
        Sequence s = DOTween.Sequence();

        s.AppendCallback(SlashStart);
        s.AppendInterval(0.3f);
        s.AppendCallback(SlashEnd);
    }

    private void SlashStart()
    {
        slashedStuff.Clear();
        animator.SetBool("allowAim", false);
        slashing = true;
    }

    private void SlashEnd()
    {
        animator.SetBool("allowAim", true);
        slashing = false;
    }

    private void Shoot()
    {
        shootDelay = 0.5f;
        animator.SetTrigger("shot");
        muzzleFlash.Flash();
        shotParticle.Play();
        shotgunSound.pitch = Random.Range(0.85f, 1f);
        shotgunSound.Play();
        GameManager.gameManager.enemySequencer.mirroredBladeLeg.Shoot();
    }
    
    public void Freeze()
    {
        // A second freeze during the first does not restart the two seconds.
        if(frozen) return;
        StartCoroutine(FreezeSequence());
    }

    private IEnumerator FreezeSequence()
    {
        r.velocity = Vector3.zero;
        camAnimator.SetBool("wide", true);
        animator.SetTrigger("frozen");
        frozen = true;
        inControl = false;
        animator.SetBool("allowAim", false);
        yield return new WaitForSeconds(2);
        // If death came during the freeze, control stays off and the wide camera stays on.
        if (!dead)
        {
            camAnimator.SetBool("wide", false);
            inControl = true;
            frozen = false;
            animator.SetBool("allowAim", true);
        }
    }

    public Vector3 GetPosition(bool offset = false)
    {
        if (offset)
        {
            return t.position + new Vector3(0,1,0);
        }
        else
        {
            return t.position;   
        }
    }

    public Quaternion GetRotation()
    {
        return t.rotation;
    }

    public Transform GetTransform()
    {
        return t;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position + transform.forward * slashDistance, slashSize);
    }

    public void Death()
    {
        // Ignored in god mode and after the first call; GameOver is skipped once the game is won.
        if(god || dead) return;
        dead = true;
        inControl = false;
        animator.SetBool("allowAim", false);
        animator.SetTrigger("death");
        if (!GameManager.gameManager.gameWon)
        {
            GameManager.gameManager.GameOver();
        }
    }
}
