using System;
using System.Collections;
using UnityEngine;

public static class SafeInvoke {
    public static void Invoke(this MonoBehaviour obj, Action func, float time) {
        obj.StartCoroutine(Execute(func, time));
    }

    static IEnumerator Execute(Action func, float time) {
        yield return new WaitForSeconds(time);

        func();
    }
}
