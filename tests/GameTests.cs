/*
 * Tests drive the shared game world through Arena. Each test builds a fresh scene with
 * Arena.Build, then moves time forward with Run or with Play strings that give seconds followed by
 * held inputs. Assertions then read the static GameManager and the live objects in the scene.
 * Times in one test add up, so each check sits at a point on the game clock.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Read again on every use, so it reflects whichever world the latest Arena.Build set up.
    /// </summary>
    private static GameManager Gm => GameManager.gameManager;
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so deactivated enemies drop out of these counts.
    /// </summary>
    private static T[] Live<T>() where T : Object => Object.FindObjectsOfType<T>();
    /// <summary>
    /// Spawns a spidercat crawler on the ground plane, facing world forward.
    /// </summary>
    private static Crawler Spawn(Arena a, float x, float z) => a.sequencer.spidercat.Spawn(new Vector3(x, 0, z), Quaternion.identity);

    private class Target : MonoBehaviour
    {
        /// <summary>
        /// Goes up only when something calls the private Damage; the slash test counts those calls.
        /// </summary>
        public int hits;
        private void Damage() => hits++;
    }

    [Fact]
    public void RoundStartsWithFlatGatesAndTheWaveSchedule()
    {
        Arena a = Arena.Build();
        Transform gate = Gm.bloodGate.bloodGates[0];
        // Gates start flat and should be partly raised one second in.
        Assert.Equal(0, gate.localScale.y);
        a.Run(1);
        Assert.True(Gm.inGame && Cursor.lockState == CursorLockMode.Locked && gate.GetComponent<AudioSource>().isPlaying);
        Assert.InRange(gate.localScale.y, 0.1f, 0.9f);
        // At 1.84 seconds the first wave holds five crawlers, all beyond z 15.
        a.Run(0.84f);
        Assert.Equal(5, Live<Crawler>().Length);
        Assert.All(Live<Crawler>(), c => Assert.True(c.transform.position.z > 15));
    }

    [Fact]
    public void PlayerMovesAlongHisHeadingTurnsAndAims()
    {
        Arena a = Arena.Build();
        Transform t = a.player.transform;
        Animator animator = a.player.GetComponent<Animator>();
        a.Play("1, Vertical=1");
        a.Play("0.5");
        // One second of forward input and half a second idle end at z 5, so movement stops with
        // the input.
        Assert.Equal(5, t.position.z, 1);
        a.Play("1, Mouse X=30");
        a.Play("0.4, Vertical=1");
        // After the Mouse X turn, 0.4 seconds of forward input adds 2 to x, so the heading now
        // points along +x.
        Assert.Equal(2, t.position.x, 1);
        a.Play("1, Mouse Y=10");
        // The aim value rises to 1.5 looking up, and equal input looking down returns it to 0.
        Assert.Equal(1.5f, animator.GetFloat("aim"));
        a.Play("1, Mouse Y=-10");
        Assert.Equal(0, animator.GetFloat("aim"));
    }

    [Fact]
    public void CrawlerContactKillsThePlayerAndEndsTheRound()
    {
        Arena a = Arena.Build();
        a.sequencer.tower.Spawn(new Vector3(9, 0, 9), Quaternion.identity);
        while (!Gm.gameOver && Time.time < 20) a.Run(0.02f);
        Assert.False(a.player.inControl);
        // One second after death the text is half faded in, and the cursor stays locked for 1.5
        // seconds more.
        a.Run(1);
        Assert.Equal("GAME OVER", Gm.endScreen.endText.text);
        Assert.InRange(Gm.endScreen.endText.color.a, 0.3f, 0.7f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.All(Live<Crawler>(), c => Assert.True(c.dead));
        Assert.Empty(Live<Tower>());
        a.Run(1.5f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.InRange(Gm.endScreen.buttons.alpha, 0.2f, 1);
    }

    [Fact]
    public void FloaterBeamFreezesAPlayerWhoStaysAndMissesOneWhoStepsAway()
    {
        Arena a = Arena.Build(god: true);
        a.sequencer.her.Spawn(new Vector3(0, 2, 10), Quaternion.identity);
        a.Play("5.04");
        // Stepping sideways at 5.04 seconds dodges the first beam; staying still through the next
        // 5.5 seconds freezes him.
        a.Play("0.6, Horizontal=1");
        Assert.False(a.player.frozen);
        a.Play("5.5");
        Assert.True(a.player.frozen && a.player.cam.GetComponent<Animator>().GetBool("wide"));
        a.Play("1");
        // Called on a frozen player, Freeze gives control back within a second; a second call
        // freezes him again.
        a.player.Freeze();
        a.Play("1");
        Assert.True(a.player.inControl && !a.player.frozen);
        a.player.Freeze();
        a.Play("1.3");
        Assert.True(a.player.frozen);
    }

    [Fact]
    public void RecycledCrawlerComesBackAliveAndMoving()
    {
        Arena a = Arena.Build();
        Crawler c = Spawn(a, 0, 10);
        a.Run(0.02f);
        // Two hits kill the crawler and push it along +z; about a second later it is deactivated,
        // and the next Spawn reuses that same object.
        c.Damage();
        c.Damage();
        Assert.InRange(c.GetComponent<Rigidbody>().velocity.z, 8, 14);
        a.Run(1.02f);
        Assert.False(c.gameObject.activeSelf);
        Assert.Same(c, Spawn(a, 0, 10));
        Assert.True(c.move && !c.dead);
    }

    [Fact]
    public void ScheduleDropsTowersThenFloatersThenTheMirroredEnemyAndGodModeIgnoresDeaths()
    {
        Arena a = Arena.Build(god: true);
        GameObject mirrored = a.sequencer.mirroredBladeLeg.gameObject;
        // Checks fall at 48.9/49.1 s for the tower, 93.9/94.1 s for the floater and 154.9/155.1 s
        // for the mirrored enemy.
        a.Run(48.9f);
        Assert.Empty(Live<Tower>());
        a.Run(0.2f);
        Vector3 p = Assert.Single(Live<Tower>()).transform.position;
        Assert.InRange(p.y, 14, 15);
        Assert.InRange(Math.Max(Math.Abs(p.x), Math.Abs(p.z)), 0, 18);
        a.Run(44.8f);
        Assert.Empty(Live<Floater>());
        a.Run(0.2f);
        Assert.Single(Live<Floater>());
        a.Run(60.8f);
        Assert.False(mirrored.activeSelf);
        a.Run(0.2f);
        Assert.True(mirrored.activeSelf);
        // God mode has ignored every crawler's contact.
        Assert.False(Gm.gameOver);
    }

    [Fact]
    public void GateMaterialWrapsAndBorderKeepsScrolling()
    {
        Arena a = Arena.Build();
        a.Run(1.1f);
        // After 1.1 seconds the gate offset has wrapped back into 0 to 0.2, while the border
        // offset keeps growing to 5.6.
        Assert.InRange(Gm.bloodGate.material.mainTextureOffset.y, 0, 0.2f);
        Assert.Equal(5.6f, Live<Border>()[0].material.mainTextureOffset.x, 1);
    }

    [Fact]
    public void ShotKillsTheCrawlerAndTowerAheadAndTheMirroredCopyShootsToo()
    {
        Arena a = Arena.Build();
        a.Play("1.6");
        a.Play("0.4, Horizontal=1");
        a.sequencer.mirroredBladeLeg.Enable();
        // The crawler at x -2 mirrors the one at x 2, so it dies only if the mirrored copy fires
        // too.
        Crawler ahead = Spawn(a, 2, 6);
        Crawler mirrored = Spawn(a, -2, 6);
        Tower tower = a.sequencer.tower.Spawn(new Vector3(2, 0, 9), Quaternion.identity);
        a.Play("0.1");
        a.Play("0.1, Fire1");
        Assert.True(ahead.dead && mirrored.dead && !tower.gameObject.activeSelf && ahead.GetComponent<Rigidbody>().velocity.z > 5);
        Crawler late = Spawn(a, 2, 6);
        // A shot 0.2 seconds after the last one leaves the new crawler alive.
        a.Play("0.2, Fire1");
        Assert.False(late.dead);
        Assert.Equal(30, Gm.enemyBlood.particles.particleCount);
        a.Play("1");
        Assert.Equal(90, Gm.enemyBlood.particles.particleCount);
        Assert.False(ahead.gameObject.activeSelf);
    }

    [Fact]
    public void SlashDamagesAnEnemyInItsSphereOncePerSlash()
    {
        Arena a = Arena.Build();
        GameObject o = new GameObject("Target") { layer = Arena.EnemyLayer };
        // The enemy-layer target sits one unit ahead. Slashes 0.3 seconds apart count as hit, no
        // hit, hit.
        o.AddComponent<SphereCollider>().transform.position = new Vector3(0, 0, 1);
        Target target = o.AddComponent<Target>();
        a.Play("0.3, Fire2");
        Assert.Equal(1, target.hits);
        a.Play("0.3, Fire2");
        Assert.Equal(1, target.hits);
        a.Play("0.3, Fire2");
        Assert.Equal(2, target.hits);
    }

    [Fact]
    public void ShootingTheMirroredEnemyWinsAndALaterDeathShowsNoGameOver()
    {
        Arena a = Arena.Build();
        a.Play("0.4, Horizontal=1");
        a.Play("1, Mouse X=-30");
        a.sequencer.mirroredBladeLeg.Enable();
        a.Play("0.1");
        a.Play("0.1, Fire1");
        Assert.True(Gm.gameWon && !a.sequencer.mirroredBladeLeg.gameObject.activeSelf);
        Assert.Equal("YOU WIN", Gm.endScreen.endText.text);
        // After the win, a tower dropped on the player neither takes away control nor sets
        // gameOver.
        a.sequencer.tower.Spawn(a.player.transform.position + Vector3.up, Quaternion.identity);
        a.Play("0.5");
        Assert.False(a.player.inControl || Gm.gameOver);
    }
}
