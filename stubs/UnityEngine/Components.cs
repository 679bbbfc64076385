// Stand-in for the Unity engine (not Unity): physics, camera and audio components. Nothing is
// simulated, rendered or heard: each keeps what the game sets on it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 centerOfMass;
        public bool automaticCenterOfMass = true;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;

        /// <summary>Each force the game applied, with where it applied it.</summary>
        public readonly List<(Vector3 force, Vector3 position)> forces = new();

        public void AddForceAtPosition(Vector3 force, Vector3 position) => forces.Add((force, position));
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    /// <summary>Grounded only when the host sets it so, touching the ground at groundHit.</summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public bool isGrounded;
        public WheelHit groundHit;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = groundHit;
            return isGrounded;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    /// <summary>What the host hands to OnCollisionEnter.</summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;

        public GameObject gameObject => collider.gameObject;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an object tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
    }

    /// <summary>Plays nothing aloud: a clip that does not loop counts as playing until its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        float playedAt = -1;

        public bool isPlaying => playedAt >= 0 && clip != null && (loop || Time.time - playedAt < clip.length);

        public void Play() => playedAt = Time.time;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Named by a using directive in AudioManager and used for nothing.</summary>
    public class AudioMixer : Object
    {
    }
}
