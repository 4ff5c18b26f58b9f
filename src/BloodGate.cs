/*
 * Raises and lowers gate objects through their vertical scale and scrolls a material's texture
 * diagonally; Start flattens every gate and registers with GameManager so gates can then be opened
 * by index.
 */
using DG.Tweening;
using UnityEngine;

public class BloodGate : MonoBehaviour
{
    public Material material;
    
    public Transform[] bloodGates;

    public float speed = 1;
    
    public void Start()
    {
        GameManager.gameManager.bloodGate = this;
        foreach (Transform bloodgate in bloodGates)
        {
           Vector3 sc = bloodgate.localScale;
           sc.y = 0;
           bloodgate.localScale = sc; 
        }
    }

    public void SwitchBloodGate(int bloodGate, bool on)
    {
        if (on)
        {
            // Opening takes 1.5 seconds and plays the gate's own AudioSource; closing takes 0.5
            // seconds and is silent.
            bloodGates[bloodGate].DOScaleY(1,1.5f);
            bloodGates[bloodGate].GetComponent<AudioSource>().Play();
        }
        else
        {
            bloodGates[bloodGate].DOScaleY(0,0.5f);
        }
    }

    void Update()
    {
        Vector2 offset = material.mainTextureOffset;

        offset.x += Time.deltaTime * speed;
        offset.y += Time.deltaTime * speed;

        // Wraps each axis into 0 to 1: 0.98 plus 0.05 gives 1.03, which resets to 0.
        if (offset.x > 1)
        {
            offset.x = 0;
        }
        else if (offset.x < 0)
        {
            offset.x = 1;
        }

        if (offset.y > 1)
        {
            offset.y = 0;
        }
        else if (offset.y < 0)
        {
            offset.y = 1;
        }

        material.mainTextureOffset = offset;
    }
}
