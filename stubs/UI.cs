// Stand-in for Unity UI (UnityEngine.UI), TextMeshPro (TMPro), UnityEvent
// (UnityEngine.Events), scene loading (UnityEngine.SceneManagement) and the navigation agent
// (UnityEngine.AI). Nothing is drawn: the host reads the texts, images and buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads the scene that the host registered under this name, at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks its transform straight toward the destination at its speed, in scaled time.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        private bool hasPath;

        public Vector3 destination { get; private set; }

        /// <summary>
        /// Always returns true here; Unity returns false when the destination request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        /// <summary>
        /// Always succeeds here, unlike Unity, which returns false when the position is not near
        /// the navigation mesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        internal override void EnabledChanged()
        {
            hasPath = false;
        }

        internal override void EngineUpdate()
        {
            if (hasPath)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, m_Speed * Time.deltaTime);
                hasPath = Vector3.Distance(transform.position, destination) > 0f;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private bool m_Interactable = true;
        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.UI.Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }
}
