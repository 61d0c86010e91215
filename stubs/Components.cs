// Stand-in for Unity's built-in components and assets: Camera, Animator, ParticleSystem,
// SpriteRenderer, AudioSource, AudioClip, Sprite and CanvasGroup. Nothing is drawn or heard: they
// keep their state, and a played sound writes a line to the log.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;

        /// <summary>
        /// Returns any Camera, unlike Unity's Camera.main, which returns only a camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = value;
        }
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized] public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        [System.NonSerialized] public readonly List<string> triggers = new List<string>();

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("Sound: " + clip?.name);
        }
    }

    public class CanvasGroup : Component
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = value;
        }

        public bool blocksRaycasts
        {
            get => m_BlocksRaycasts;
            set => m_BlocksRaycasts = value;
        }
    }
}
