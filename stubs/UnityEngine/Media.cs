// Stand-in of the Unity engine, written from the game's scripts and the host: audio, materials, buttons and texts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays its clip for the clip's length, or on and on when it loops; a disabled source plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool playing;
        private float startTime;

        public bool isPlaying => enabled && playing && clip != null && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            if (enabled && clip != null)
            {
                playing = true;
                startTime = Time.time;
                Console.WriteLine($"♪ {clip.name}");
            }
        }

        public void Pause()
        {
            playing = false;
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private List<Material> materials = new List<Material>();

        public Material sharedMaterial => materials.FirstOrDefault();

        public void SetMaterials(List<Material> materials)
        {
            this.materials = new List<Material>(materials);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
