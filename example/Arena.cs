// The host's part: builds the arena as the scene would hold it, runs its frames and plays typed lines.
using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps the player and the sequencer that Build wires up, for Status to read after each played
/// line.
/// </summary>
public class Arena
{
    /// <summary>
    /// Masks take one bit per layer: the player's slash mask is 1 &lt;&lt; 9 = 512, enemies only,
    /// and the floater's ray mask is 1 &lt;&lt; 8 = 256, the player only.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9;
    public BladeLeg player;
    public EnemySequencer sequencer;

    public static Arena Build(bool god = false)
    {
        // Empties the previous world, coroutines, tweens and clock, so every Build starts at time
        // zero.
        Host.Clear();
        GameObject manager = new GameObject("GameManager");
        // The object is active, so Awake runs here and sets GameManager.gameManager before any
        // other part's Start reads it.
        manager.AddComponent<GameManager>();
        manager.AddComponent<EnemyBlood>().particles = manager.AddComponent<ParticleSystem>();
        new GameObject("Border").AddComponent<Border>().material = new Material();
        GameObject end = new GameObject("EndScreen");
        EndScreen endScreen = end.AddComponent<EndScreen>();
        endScreen.endText = end.AddComponent<Text>();
        endScreen.buttons = end.AddComponent<CanvasGroup>();

        GameObject body = Body("Player", PlayerLayer, true);
        body.tag = "Player";
        body.AddComponent<Animator>();
        BladeLeg p = body.AddComponent<BladeLeg>();
        p.god = god;
        p.slashLayerMask = 1 << EnemyLayer;
        GameObject cam = Child("Camera", body);
        p.cam = cam.AddComponent<CinemachineVirtualCamera>();
        // Sits on the camera's own object, which is where GetCinemachineComponent searches.
        cam.AddComponent<CinemachineComposer>().m_TrackedObjectOffset = Vector3.up * 1.5f;
        cam.AddComponent<Animator>();
        GameObject gun = Child("Gun", body, Vector3.forward / 2);
        p.muzzleFlash = gun.AddComponent<MuzzlleFlash>();
        p.muzzleFlash.flash = Child("Flash", gun);
        p.muzzleFlash.flash.SetActive(false);
        p.shotgunSound = gun.AddComponent<AudioSource>();
        p.shotParticle = gun.AddComponent<ParticleSystem>();
        // Activated last, so the Awake and OnEnable of the player and its children see every field
        // set above.
        body.SetActive(true);

        // Each gate, 20 from the origin and facing it, is a spawn point too.
        BloodGate bloodGate = new GameObject("BloodGate").AddComponent<BloodGate>();
        bloodGate.material = new Material();
        EnemySequencer s = new GameObject("EnemySequencer").AddComponent<EnemySequencer>();
        // Both fields get the same four transforms.
        s.spawnPositions = bloodGate.bloodGates = new[] { 0, 90, 180, 270 }.Select(yaw =>
        {
            // Yaw 90, for instance, turns forward into (1,0,0) and puts that gate at (20,0,0).
            GameObject gate = Child("Gate", bloodGate.gameObject, Quaternion.Euler(0, yaw, 0) * Vector3.forward * 20);
            gate.AddComponent<AudioSource>();
            gate.transform.localRotation = Quaternion.Euler(0, yaw + 180, 0);
            return gate.transform;
        }).ToArray();
        // Templates stay inactive, so none of their behaviours runs or is counted by Status; only
        // crawler and tower get a rigidbody, so only they are pulled down by gravity once active.
        s.spidercat = Body("Crawler", EnemyLayer, true).AddComponent<Crawler>();
        s.tower = Body("Tower", EnemyLayer, true).AddComponent<Tower>();
        GameObject floater = Body("Floater", EnemyLayer, false);
        s.her = floater.AddComponent<Floater>();
        s.her.heart = Child("Heart", floater).transform;
        s.her.lineRenderer = floater.AddComponent<LineRenderer>();
        s.her.shotSound = floater.AddComponent<AudioSource>();
        s.her.rayMask = 1 << PlayerLayer;
        GameObject mirrored = Body("Mirrored", EnemyLayer, false);
        s.mirroredBladeLeg = mirrored.AddComponent<MirroredBladeLeg>();
        // A child of the body, so the shot skips the mirrored body's own collider, which shares
        // its root.
        s.mirroredBladeLeg.shotParticle = Child("Gun", mirrored, Vector3.forward / 2).AddComponent<ParticleSystem>();
        // The scene's first frame, in which every part registers.
        Host.Frame();
        return new Arena { player = p, sequencer = s };
    }

    // Inactive, as the prefabs are.
    private static GameObject Body(string name, int layer, bool rigidbody)
    {
        GameObject o = new GameObject(name) { layer = layer };
        // Deactivated before any component is added, so no behaviour awakes until the object is
        // activated.
        o.SetActive(false);
        o.AddComponent<SphereCollider>().radius = 0.4f;
        if (rigidbody) o.AddComponent<Rigidbody>();
        return o;
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        GameObject o = new GameObject(name);
        // With false, the localPosition set below is kept and measured in the parent's rotated
        // frame.
        o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = localPosition;
        return o;
    }

    public void Run(float seconds)
    {
        // Runs round(seconds / 0.02) frames: 1.5 seconds gives 75 frames, and zero or negative
        // seconds give none.
        for (int i = 0; i < Math.Round(seconds / Host.deltaTime); i++) Host.Frame();
    }

    // Axes are held for the line's seconds, buttons pressed on its first frame.
    public bool Play(string line)
    {
        // For "1.5, Vertical=1, Fire1": 1.5 seconds, the axis Vertical at 1 and the button Fire1.
        string[] parts = line.Split(',');
        string[][] inputs = parts.Skip(1).Select(x => x.Split('=').Select(y => y.Trim()).ToArray()).ToArray();
        // An unparsable seconds field, a part with two or more '=' or a non-numeric axis value
        // rejects the line before any input is set.
        if (!float.TryParse(parts[0], out float seconds) || inputs.Any(x => x.Length > 2 || x.Length == 2 && !float.TryParse(x[1], out _))) return false;
        // Host.Frame clears pressed at the end of each frame, which is what limits buttons to the
        // first.
        foreach (string[] x in inputs) if (x.Length == 1) Host.pressed.Add(x[0]); else Host.axes[x[0]] = float.Parse(x[1]);
        Run(seconds);
        // Button names are absent from axes, so removing them does nothing; a removed axis reads 0
        // again.
        foreach (string[] x in inputs) Host.axes.Remove(x[0]);
        return true;
    }

    public string Status()
    {
        GameManager gm = GameManager.gameManager;
        Animator animator = player.GetComponent<Animator>();
        Transform t = player.transform, m = sequencer.mirroredBladeLeg.transform;
        EndScreen end = gm.endScreen;
        return $"t={Time.time:F2} pos={V(t.position)} yaw={t.rotation.eulerAngles.y:F0} aim={animator.GetFloat("aim"):F2} " +
            $"frozen={player.frozen} dead={animator.GetBool("death")} crawlers={Count<Crawler>()} towers={Count<Tower>()} " +
            $"floaters={Count<Floater>()} mirrored={m.gameObject.activeSelf}@{V(m.position)} " +
            $"gates={string.Join("/", gm.bloodGate.bloodGates.Select(g => g.localScale.y.ToString("F2")))} " +
            $"blood={gm.enemyBlood.particles.particleCount} over={gm.gameOver} won={gm.gameWon} end=\"{end.endText.text}\" " +
            $"endAlpha={end.endText.color.a:F2} buttons={end.buttons.alpha:F2} cursor={Cursor.lockState}";
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so templates and recycled pool instances are not
    /// counted.
    /// </summary>
    private static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
    private static string V(Vector3 v) => $"({v.x:F2},{v.y:F2},{v.z:F2})";

    private static void Main(string[] args)
    {
        // Parsing and the F2 formatting then use '.' as the decimal point on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Arena arena = Build(args.Contains("god"));
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(arena.Play(line) ? arena.Status() : "usage: seconds[, Axis=value]...[, Button]...");
    }
}
