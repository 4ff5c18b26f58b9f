// The host's part, standing in for the editor that loads the scene: it builds the arena as the scene
// would hold it, runs its frames and plays it from typed lines: seconds[, Axis=value]...[, Button]...
using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Arena
{
    public const int PlayerLayer = 8, EnemyLayer = 9;

    public BladeLeg player;
    public EnemySequencer sequencer;
    public BloodGate bloodGate;
    public Border border;
    public EndScreen endScreen;
    public EnemyBlood blood;

    public static Arena Build(bool god = false)
    {
        Host.Clear();
        Arena a = new Arena();
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        a.blood = manager.AddComponent<EnemyBlood>();
        a.blood.particles = manager.AddComponent<ParticleSystem>();

        GameObject body = new GameObject("Player") { tag = "Player", layer = PlayerLayer };
        body.AddComponent<Rigidbody>();
        body.AddComponent<SphereCollider>().radius = 0.4f;
        body.AddComponent<Animator>();
        BladeLeg p = a.player = body.AddComponent<BladeLeg>();
        p.god = god;
        p.slashLayerMask = 1 << EnemyLayer;
        GameObject cam = Child("Camera", body, Vector3.zero);
        p.cam = cam.AddComponent<CinemachineVirtualCamera>();
        cam.AddComponent<CinemachineComposer>().m_TrackedObjectOffset = new Vector3(0, 1.5f, 0);
        cam.AddComponent<Animator>();
        GameObject gun = Child("Gun", body, new Vector3(0, 0, 0.5f));
        p.muzzleFlash = gun.AddComponent<MuzzlleFlash>();
        p.muzzleFlash.flash = Child("Flash", gun, Vector3.zero);
        p.muzzleFlash.flash.SetActive(false);
        p.shotgunSound = gun.AddComponent<AudioSource>();
        p.shotParticle = gun.AddComponent<ParticleSystem>();

        a.bloodGate = new GameObject("BloodGate").AddComponent<BloodGate>();
        a.bloodGate.material = new Material();
        a.border = new GameObject("Border").AddComponent<Border>();
        a.border.material = new Material();
        GameObject end = new GameObject("EndScreen");
        a.endScreen = end.AddComponent<EndScreen>();
        a.endScreen.endText = end.AddComponent<Text>();
        a.endScreen.buttons = end.AddComponent<CanvasGroup>();

        // The four gates stand 20 from the origin, facing it, and are the spawn points too.
        EnemySequencer s = a.sequencer = new GameObject("EnemySequencer").AddComponent<EnemySequencer>();
        s.spawnPositions = a.bloodGate.bloodGates = new[] { Vector3.forward, Vector3.right, -Vector3.forward, -Vector3.right }.Select(d =>
        {
            GameObject gate = Child("Gate", a.bloodGate.gameObject, d * 20);
            gate.AddComponent<AudioSource>();
            gate.transform.rotation = Quaternion.LookRotation(-d);
            return gate.transform;
        }).ToArray();
        s.spidercat = Enemy("Crawler", 0.4f, true).AddComponent<Crawler>();
        s.tower = Enemy("Tower", 1, true).AddComponent<Tower>();
        GameObject floater = Enemy("Floater", 0.5f, false);
        s.her = floater.AddComponent<Floater>();
        s.her.heart = Child("Heart", floater, Vector3.zero).transform;
        s.her.lineRenderer = floater.AddComponent<LineRenderer>();
        s.her.shotSound = floater.AddComponent<AudioSource>();
        s.her.rayMask = 1 << PlayerLayer;
        GameObject mirrored = Enemy("Mirrored", 0.4f, false);
        s.mirroredBladeLeg = mirrored.AddComponent<MirroredBladeLeg>();
        s.mirroredBladeLeg.shotParticle = Child("Gun", mirrored, new Vector3(0, 0, 0.5f)).AddComponent<ParticleSystem>();
        return a;
    }

    // An inactive prefab on the enemies' layer.
    private static GameObject Enemy(string name, float radius, bool rigidbody)
    {
        GameObject o = new GameObject(name) { layer = EnemyLayer };
        o.SetActive(false);
        o.AddComponent<SphereCollider>().radius = radius;
        if (rigidbody) o.AddComponent<Rigidbody>();
        return o;
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = localPosition;
        return o;
    }

    public void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Host.deltaTime); i++) Host.Frame();
    }

    // Holds the line's axes for its seconds and presses its buttons on the first frame; false when it cannot be read.
    public bool Play(string line)
    {
        string[] parts = line.Split(',').Select(x => x.Trim()).ToArray();
        string[][] axes = parts.Skip(1).Where(x => x.Contains('=')).Select(x => x.Split('=')).ToArray();
        if (!float.TryParse(parts[0], out float seconds) || axes.Any(x => x.Length != 2 || !float.TryParse(x[1], out _))) return false;
        foreach (string button in parts.Skip(1).Where(x => !x.Contains('='))) Host.Press(button);
        foreach (string[] axis in axes) Host.SetAxis(axis[0].Trim(), float.Parse(axis[1]));
        Run(seconds);
        foreach (string[] axis in axes) Host.SetAxis(axis[0].Trim(), 0);
        return true;
    }

    public string Status()
    {
        GameManager gm = GameManager.gameManager;
        Animator animator = player.GetComponent<Animator>();
        GameObject mirrored = sequencer.mirroredBladeLeg.gameObject;
        string gates = string.Join("/", bloodGate.bloodGates.Select(g => g.localScale.y.ToString("F2")));
        return $"t={Time.time:F2} pos={V(player.transform.position)} yaw={player.transform.rotation.eulerAngles.y:F0} " +
            $"aim={animator.GetFloat("aim"):F2} frozen={player.frozen} dead={animator.GetBool("death")} " +
            $"crawlers={Object.FindObjectsOfType<Crawler>().Length} towers={Object.FindObjectsOfType<Tower>().Length} " +
            $"floaters={Object.FindObjectsOfType<Floater>().Length} mirrored={mirrored.activeSelf}@{V(mirrored.transform.position)} " +
            $"gates={gates} blood={blood.particles.particleCount} over={gm.gameOver} won={gm.gameWon} end=\"{endScreen.endText.text}\" " +
            $"endAlpha={endScreen.endText.color.a:F2} buttons={endScreen.buttons.alpha:F2} cursor={Cursor.lockState}";
    }

    private static string V(Vector3 v) => $"({v.x:F2},{v.y:F2},{v.z:F2})";

    private static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Arena arena = Build(args.Contains("god"));
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(arena.Play(line) ? arena.Status() : "usage: seconds[, Axis=value]...[, Button]...  axes: Horizontal, Vertical, Mouse X, Mouse Y; buttons: Fire1, Fire2");
    }
}
