// A plain stand-in for the Unity engine: camera, light, animator, audio and mesh, with no renderer
// and no sound; each keeps what it is told so a run can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60.0f;
    }

    public class Light : Behaviour
    {
        public float intensity = 1.0f;
    }

    public class SkinnedMeshRenderer : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class AudioClip
    {
        public string name;

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public readonly List<(AudioClip clip, float volume)> played = new List<(AudioClip clip, float volume)>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add((clip, volumeScale));
        }
    }
}
