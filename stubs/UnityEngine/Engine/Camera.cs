// Stand-in for Unity's Screen, Camera and RectTransformUtility: not Unity, only what the game's scripts call.
// A fixed 1280x720 screen and a plain perspective projection from the camera's transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public float fieldOfView = 60f;

        public Camera()
        {
            all.Add(this);
        }

        // The enabled camera of an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                return all.Find(c => c.enabled && !c.go.Asleep && c.go.activeInHierarchy && c.CompareTag("MainCamera"));
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        float Aspect => (float)pixelWidth / pixelHeight;

        // x, y in pixels from the bottom left; z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = v.x / (v.z * TanHalf * Aspect), y = v.y / (v.z * TanHalf);
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, v.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
