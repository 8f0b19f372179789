/*
 * Extension method that runs an action after a delay in seconds, using a coroutine on the given
 * behaviour, so it stops with that behaviour's coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

public static class SafeInvoke {
    public static void Invoke(this MonoBehaviour behaviour, Action func, float time) {
        behaviour.StartCoroutine(Execute(func, time));
    }

    static IEnumerator Execute(Action func, float time) {
        yield return new WaitForSeconds(time);

        func();
    }
}
