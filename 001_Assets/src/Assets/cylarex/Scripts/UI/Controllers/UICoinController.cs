/*
 * Coroutine that waits the given seconds, then destroys this coin object; it must be started with
 * StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICoinController : MonoBehaviour
{
    public IEnumerator Die(float animationTime)
    {
        yield return new WaitForSeconds(animationTime);
        Destroy(gameObject);
    }
}
