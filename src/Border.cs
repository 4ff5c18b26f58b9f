/*
 * Scrolls a material's texture sideways at speed units per second, without wrapping the offset.
 */
using UnityEngine;

public class Border : MonoBehaviour
{
    public Material material;
    
    public float speed = 5;
    
    void Update()
    {
        Vector2 offset = material.mainTextureOffset;

        offset.x += Time.deltaTime * speed;

        material.mainTextureOffset = offset;
    }
}
