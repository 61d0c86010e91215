// Stand-in for Unity's Transform, RectTransform and math types (Vector2, Vector3, Quaternion,
// Color, Mathf, Random). Parents offset their children's positions; rotation and scale are
// kept per object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_Rotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => m_Parent;
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
        }

        public Quaternion rotation
        {
            get => m_Rotation;
            set => m_Rotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Only direct children with exactly that name match here, and a path with slashes is not
        /// followed, unlike Unity's Find, which walks such a path.
        /// </summary>
        public Transform Find(string n)
        {
            return children.Find(c => c.gameObject.name == n);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            // Only the world position is kept in this stub; in Unity, worldPositionStays also
            // keeps the world rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.Reparented(gameObject, wasActive);
        }

        internal void Adopt(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition;
            m_Rotation = old.m_Rotation;
            m_LocalScale = old.m_LocalScale;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchoredPosition;

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set => m_AnchoredPosition = value;
        }
    }

    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta || distance == 0f ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>
        /// t is not clamped here, unlike Unity's Lerp, which clamps it to the range 0 to 1.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return length == 0f ? b : new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// NextDouble is below 1, so the maximum is never returned in this stub, unlike Unity,
        /// where the float maximum is inclusive.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
