/*
 * Runs the timed enemy waves: StartSequence launches one coroutine that opens the four blood gates
 * in turn and spawns crawler bursts, falling towers and floaters, then enables the mirrored
 * player. Spawns go through Spawn on the prefab fields, and every gate or spawn-point index used
 * must fit spawnPositions and the gate array. Start registers the sequencer with GameManager,
 * whose bloodGate must already be set when the sequence begins.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EnemySequence
{
    public float startDelay;
    public GameObject[] enemy;
    public int spawnPosition;
}
public class EnemySequencer : MonoBehaviour
{

    public int currentSequence;
    
    public Crawler spidercat;
    public Tower tower;
    public Floater her;
    public MirroredBladeLeg mirroredBladeLeg;
    
    public Transform[] spawnPositions;

    void Start()
    {
        GameManager.gameManager.enemySequencer = this;
    }

    public void StartSequence()
    {
        StartCoroutine(PlaySequence());
    }

    IEnumerator PlaySequence()
    {
        // Each gate opens one second before the first burst from its spawn point; the waits add up
        // to 155 seconds before SpawnMirrored.
        GameManager.gameManager.bloodGate.SwitchBloodGate(0,true);
        yield return new WaitForSeconds(1);
        StartCoroutine(SpawnSpiderCat(0));
        yield return new WaitForSeconds(5);
        
        GameManager.gameManager.bloodGate.SwitchBloodGate(1,true);
        yield return new WaitForSeconds(1);
        StartCoroutine(SpawnSpiderCat(1));
        yield return new WaitForSeconds(5);
        StartCoroutine(SpawnSpiderCat(0));
        StartCoroutine(SpawnSpiderCat(1));
        yield return new WaitForSeconds(10);
        
        GameManager.gameManager.bloodGate.SwitchBloodGate(2,true);
        yield return new WaitForSeconds(1);
        StartCoroutine(SpawnSpiderCat(2));
        yield return new WaitForSeconds(5);
        GameManager.gameManager.bloodGate.SwitchBloodGate(3,true);
        yield return new WaitForSeconds(1);
        StartCoroutine(SpawnSpiderCat(3));
        yield return new WaitForSeconds(5);
        StartCoroutine(SpawnSpiderCat(0));
        StartCoroutine(SpawnSpiderCat(1));
        StartCoroutine(SpawnSpiderCat(2));
        StartCoroutine(SpawnSpiderCat(3));
        // Four bursts at once put twenty crawlers into play within about a second.
        yield return new WaitForSeconds(15);
        
        SpawnTower();
        yield return new WaitForSeconds(10);
        
        
        SpawnTower();
        yield return new WaitForSeconds(10);
        
        SpawnTower();
        SpawnTower();
        StartCoroutine(SpawnSpiderCat(0));
        StartCoroutine(SpawnSpiderCat(3));
        yield return new WaitForSeconds(10);
        
        SpawnTower();
        SpawnTower();
        StartCoroutine(SpawnSpiderCat(1));
        StartCoroutine(SpawnSpiderCat(2));
        
        yield return new WaitForSeconds(15);
        
        SpawnFloater(0);
        yield return new WaitForSeconds(10);
        
        SpawnFloater(2);
        yield return new WaitForSeconds(2);
        
        StartCoroutine(SpawnSpiderCat(2));
        StartCoroutine(SpawnSpiderCat(3));
        yield return new WaitForSeconds(10);
        
        SpawnFloater(1);
        SpawnFloater(0);
        yield return new WaitForSeconds(2);
        
        SpawnTower();
        StartCoroutine(SpawnSpiderCat(2));
        StartCoroutine(SpawnSpiderCat(3));
        yield return new WaitForSeconds(15);
        
        SpawnFloater(3);
        SpawnFloater(1);
        yield return new WaitForSeconds(2);
        
        SpawnFloater(2);
        SpawnTower();
        SpawnTower();
        StartCoroutine(SpawnSpiderCat(0));
        StartCoroutine(SpawnSpiderCat(1));
        StartCoroutine(SpawnSpiderCat(2));
        StartCoroutine(SpawnSpiderCat(3));
        yield return new WaitForSeconds(20);

        SpawnMirrored();
    }

    /// <summary>
    /// Opens all four gates at once and brings in the mirrored player one second later, with no
    /// waves.
    /// </summary>
    IEnumerator DebugSequence()
    {
        GameManager.gameManager.bloodGate.SwitchBloodGate(0,true);
        GameManager.gameManager.bloodGate.SwitchBloodGate(1,true);
        GameManager.gameManager.bloodGate.SwitchBloodGate(2,true);
        GameManager.gameManager.bloodGate.SwitchBloodGate(3,true);
        yield return new WaitForSeconds(1);
        SpawnMirrored();
    }
    
    void SpawnFloater(int position)
    {
        // Raised two units above the spawn point and given its rotation.
        her.Spawn(spawnPositions[position].position+new Vector3(0,2,0),spawnPositions[position].rotation);
    }
    
    void SpawnTower()
    {
        // Towers drop from a height of 15 at a random point in a 36 by 36 square around the
        // origin, with a whole-degree yaw from 0 to 359.
        float x = Random.Range(-18f, 18f);
        float z = Random.Range(-18f, 18f);
        tower.Spawn(new Vector3(x, 15, z), Quaternion.Euler(0,Random.Range(0,360),0));
    }

    IEnumerator SpawnSpiderCat(int position)
    {
        // Five crawlers 0.2 seconds apart, each shifted up to one unit on x and z; the burst
        // coroutine ends about one second after it starts.
        for (int i = 0; i < 5; i++)
        {
            float randX = Random.Range(-1f, 1f);
            float randZ = Random.Range(-1f, 1f);
            spidercat.Spawn(spawnPositions[position].position + new Vector3(randX,0,randZ), spawnPositions[position].rotation);
            yield return new WaitForSeconds(0.2f);
        }
        
    }

    void SpawnMirrored()
    {
        mirroredBladeLeg.Enable();
    }
}
