using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICoinController : MonoBehaviour
{
    public IEnumerable Die(float animationTime)
    {
        yield return new WaitForSeconds(animationTime);
        Destroy(gameObject);
    }
}
