// Stand-in for Unity's physics as the scripts use it: box and capsule colliders (a capsule counts as its bounding box),
// Physics.Linecast as a true segment-against-box test, rigidbodies with gravity, sleep and constraints, pushed out of
// the colliders without a rigidbody that they overlap, and the OnCollisionEnter / Stay / Exit messages for overlapping
// boxes (not for triggers, which Linecast alone finds); layers by name (the project's user layers from 8 up).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial : Object { }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        // The world box: the collider's box scaled by the lossy scale, at its world position.
        internal abstract void GetLocalBox(out Vector3 center, out Vector3 size);
        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            GetLocalBox(out Vector3 center, out Vector3 size);
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, scale);
            Vector3 half = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void GetLocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override void GetLocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = radius * 2f, l = Math.Max(height, d);
            s = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// A sleeping body stays put until WakeUp is called, even if its velocity is set. Unity
        /// wakes a body when its velocity is set or when something hits it.
        /// </summary>
        internal bool sleeping;
        public void WakeUp() { sleeping = false; }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; }
        internal bool Simulated { get { return !destroyed && gameObject.activeSelf && !isKinematic && !sleeping; } }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
                                           "StageLayer", "PlayerLayer", "EnemyLayer" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold = 2f;
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> ActiveColliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.Components)
                if (c is Collider col && col.enabled && !col.destroyed && col.gameObject.activeSelf && (layerMask & (1 << col.gameObject.layer)) != 0)
                    list.Add(col);
            return list;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider col in ActiveColliders(layerMask))
            {
                col.GetWorldBox(out Vector3 min, out Vector3 max);
                if (SegmentHitsBox(start, end, min, max, out float t) && t < best) { best = t; hitInfo = new RaycastHit { transform = col.transform }; }
            }
            return best != float.MaxValue;
        }

        // Slab test: the first t in [0, 1] at which start + t (end - start) is inside the box.
        static bool SegmentHitsBox(Vector3 s, Vector3 e, Vector3 min, Vector3 max, out float tHit)
        {
            float t0 = 0f, t1 = 1f;
            float[] so = { s.x, s.y, s.z }, d = { e.x - s.x, e.y - s.y, e.z - s.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f) { if (so[i] < lo[i] || so[i] > hi[i]) { tHit = 0f; return false; } continue; }
                float a = (lo[i] - so[i]) / d[i], b = (hi[i] - so[i]) / d[i];
                if (a > b) { float x = a; a = b; b = x; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) { tHit = 0f; return false; }
            }
            // When start is already inside the box, t0 stays 0 and the collider counts as hit,
            // whereas Unity's Linecast does not report a collider it starts inside.
            tHit = t0;
            return true;
        }

        static Rigidbody BodyOf(Collider c)
        {
            for (Transform t = c.transform; !ReferenceEquals(t, null); t = t.parent)
            {
                Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                if (r != null) return r;
            }
            return null;
        }

        // One physics step: simulated bodies move (gravity, velocity, constraints), then the collision messages.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Component c in Engine.Components.ToArray())
            {
                if (!(c is Rigidbody r) || !r.Simulated) continue;
                if (r.useGravity) r.velocity += gravity * dt;
                Vector3 move = r.velocity * dt;
                // The step moves bodies but never rotates them, unlike Unity, so the
                // FreezeRotation flags have nothing to hold.
                if ((r.constraints & RigidbodyConstraints.FreezePositionX) != 0) move.x = 0f;
                if ((r.constraints & RigidbodyConstraints.FreezePositionY) != 0) move.y = 0f;
                if ((r.constraints & RigidbodyConstraints.FreezePositionZ) != 0) move.z = 0f;
                r.transform.position += move;
            }

            List<Collider> all = ActiveColliders(~0).FindAll(c => !c.isTrigger); // a trigger is found by Linecast only
            int n = all.Count;
            Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
            Rigidbody[] bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++) { all[i].GetWorldBox(out mins[i], out maxs[i]); bodies[i] = BodyOf(all[i]); }
            // As Unity's solver does, a simulated body is pushed out of the colliders without a rigidbody that it
            // overlaps, the deepest overlap first, each along the free axis of least overlap.
            for (int i = 0; i < n; i++)
            {
                Rigidbody body = bodies[i];
                if (body == null || !body.Simulated) continue;
                for (int tries = 0; tries < n; tries++)
                {
                    Vector3 push = Vector3.zero;
                    float deepest = 0f;
                    // Only colliders with no rigidbody push. Two bodies of rigidbodies, kinematic
                    // or not, can overlap freely here, while Unity separates dynamic bodies from
                    // each other and from kinematic ones too.
                    for (int j = 0; j < n; j++)
                        if (bodies[j] == null && PushOut(mins[i], maxs[i], mins[j], maxs[j], body.constraints, out Vector3 p, out float depth) && depth > deepest) { deepest = depth; push = p; }
                    if (deepest == 0f) break;
                    // The push moves the body but leaves its velocity unchanged, so a body resting
                    // on a floor keeps adding gravity * 0.02 to its downward speed each step and
                    // is pushed back each time. Unity's solver removes the velocity that points
                    // into the contact.
                    body.transform.position += push;
                    for (int k = 0; k < n; k++) if (ReferenceEquals(bodies[k], body)) all[k].GetWorldBox(out mins[k], out maxs[k]);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                if (bodies[i] == null || !bodies[i].Simulated) continue;
                for (int j = 0; j < n; j++)
                {
                    if (i == j || ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (bodies[j] != null && bodies[j].Simulated && j < i) continue; // that pair was taken from j's side
                    if (mins[i].x > maxs[j].x || maxs[i].x < mins[j].x || mins[i].y > maxs[j].y || maxs[i].y < mins[j].y
                        || mins[i].z > maxs[j].z || maxs[i].z < mins[j].z) continue;
                    now.Add(Key(all[i], all[j]));
                }
            }
            foreach ((Collider a, Collider b) in now) Notify(a, b, contacts.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach ((Collider a, Collider b) in contacts)
                if (!now.Contains((a, b)) && Alive(a) && Alive(b)) Notify(a, b, "OnCollisionExit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        // The least move along an axis the constraints leave free that takes box a out of box b, and its length.
        static bool PushOut(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, RigidbodyConstraints frozen, out Vector3 push, out float depth)
        {
            float[] aLo = { aMin.x, aMin.y, aMin.z }, aHi = { aMax.x, aMax.y, aMax.z }, bLo = { bMin.x, bMin.y, bMin.z }, bHi = { bMax.x, bMax.y, bMax.z };
            push = Vector3.zero;
            depth = float.MaxValue;
            int axis = -1;
            float move = 0f;
            for (int k = 0; k < 3; k++)
            {
                float up = bHi[k] - aLo[k], down = aHi[k] - bLo[k];
                if (up <= 0f || down <= 0f) return false;
                if (((int)frozen & (2 << k)) != 0 || Math.Min(up, down) >= depth) continue;
                depth = Math.Min(up, down);
                axis = k;
                move = up < down ? up : -down;
            }
            if (axis < 0) return false;
            push = new Vector3(axis == 0 ? move : 0f, axis == 1 ? move : 0f, axis == 2 ? move : 0f);
            return true;
        }

        static bool Alive(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeSelf; }

        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
        }

        static void Notify(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, new Collision { gameObject = b.gameObject });
            b.gameObject.SendMessage(message, new Collision { gameObject = a.gameObject });
        }

        internal static void Clear() { contacts.Clear(); }
    }
}
