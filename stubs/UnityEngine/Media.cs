// A stand-in for Unity's camera, sound, sprites, animation, UI text and visual effects, not Unity's:
// nothing is drawn or heard; Play prints one line that names its object.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main;
        public float orthographicSize = 5;
        public float aspect = 16 / 9f;
        public float nearClipPlane = 0.3f;

        public Camera()
        {
            // The last camera built becomes main, tag or not; Unity picks an enabled
            // MainCamera-tagged one.
            main = this;
        }

        // An orthographic view: (0, 0) is its bottom left, (1, 1) its top right.
        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            var at = transform.position;
            return new Vector3(at.x + (2 * point.x - 1) * orthographicSize * aspect, at.y + (2 * point.y - 1) * orthographicSize, at.z + point.z);
        }
    }

    public class AudioSource : Behaviour
    {
        float playsUntil = -1;

        // Every clip lasts a second here.
        public bool isPlaying => Engine.time < playsUntil;

        public void Play()
        {
            playsUntil = Engine.time + 1;
            Console.WriteLine("sound: " + name);
        }
    }

    public class SpriteRenderer : Behaviour
    {
    }

    public class Animation : Behaviour
    {
        public void Play()
        {
            Console.WriteLine("animation: " + name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        public void Play()
        {
            Console.WriteLine("effect: " + name);
        }
    }
}
