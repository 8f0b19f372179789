/*
 * Marks a waypoint in the Scene view with a 1000-unit forward ray and a radius-2 sphere.
 */
using UnityEngine;

public class FlybyWaypoint : MonoBehaviour {
	void OnDrawGizmos() {
		Vector3 direction = transform.TransformDirection(Vector3.forward) * 1000;
		Gizmos.DrawRay(transform.position, direction);
		Gizmos.DrawWireSphere(transform.position, 2.0f);
	}
}
