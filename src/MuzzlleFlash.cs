using System.Collections;
using UnityEngine;

/// <summary>
/// The shotgun's muzzle flash. Flash shows the flash object for a moment, then hides it.
/// </summary>
public class MuzzlleFlash : MonoBehaviour
{
    public GameObject flash;
    public float duration = 0.05f;

    public void Flash()
    {
        StartCoroutine(FlashSequence());
    }

    private IEnumerator FlashSequence()
    {
        flash.SetActive(true);
        yield return new WaitForSeconds(duration);
        flash.SetActive(false);
    }
}
