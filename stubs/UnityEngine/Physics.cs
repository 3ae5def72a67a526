// Stand-in for Unity's UnityEngine.Physics: ray casts and overlaps against the enabled colliders of active objects,
// and trigger messages between overlapping colliders (no forces, no collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // Not Unity's: a pair of colliders that overlapped at the last step.
        private struct Contact
        {
            public Collider a;
            public Collider b;
        }

        private static bool s_QueriesHitTriggers = true;
        private static List<Contact> s_Contacts = new List<Contact>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // The nearest hit along the ray among the live colliders on the mask's layers.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && !s_QueriesHitTriggers))
                    continue;
                RaycastHit hit;
                if (collider.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && !s_QueriesHitTriggers))
                    continue;
                if (collider.OverlapsSphere(position, radius))
                    result.Add(collider);
            }
            return result.ToArray();
        }

        // Not Unity's: run by the frame loop after each FixedUpdate step. Pairs of live colliders of which at least one
        // has a Rigidbody (not the same one) and one is a trigger get OnTriggerEnter(other) on both sides when they
        // start to overlap, and OnTriggerExit(other) when they stop, or when one is disabled, deactivated or destroyed.
        // The message goes to the scripts on the collider's object and on its Rigidbody's object.
        internal static void StepTriggers()
        {
            List<Collider> live = LiveColliders();
            Rigidbody[] bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++)
                bodies[i] = live[i].attachedRigidbody;

            List<Contact> now = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                        continue;
                    if (!live[i].isTrigger && !live[j].isTrigger)
                        continue;
                    if (live[i].Overlaps(live[j]))
                        now.Add(new Contact { a = live[i], b = live[j] });
                }
            }

            List<Contact> before = s_Contacts;
            s_Contacts = now;
            foreach (Contact contact in before)
            {
                if (IndexOf(now, contact) < 0)
                {
                    Send(contact.a, "OnTriggerExit", contact.b);
                    Send(contact.b, "OnTriggerExit", contact.a);
                }
            }
            foreach (Contact contact in now)
            {
                if (IndexOf(before, contact) < 0)
                {
                    Send(contact.a, "OnTriggerEnter", contact.b);
                    Send(contact.b, "OnTriggerEnter", contact.a);
                }
            }
        }

        // Not Unity's: Application.Quit forgets the overlaps.
        internal static void ResetTriggers()
        {
            s_Contacts = new List<Contact>();
        }

        private static int IndexOf(List<Contact> contacts, Contact contact)
        {
            for (int i = 0; i < contacts.Count; i++)
            {
                Contact c = contacts[i];
                if ((ReferenceEquals(c.a, contact.a) && ReferenceEquals(c.b, contact.b))
                    || (ReferenceEquals(c.a, contact.b) && ReferenceEquals(c.b, contact.a)))
                    return i;
            }
            return -1;
        }

        private static void Send(Collider receiver, string message, Collider other)
        {
            if (receiver == null)
                return;
            GameObject go = receiver.gameObject;
            Messages.SendMessage(go, message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != go)
                Messages.SendMessage(body.gameObject, message, other, SendMessageOptions.DontRequireReceiver);
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go == null || !go.activeInHierarchy)
                    continue;
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    if (collider.IsLive())
                        result.Add(collider);
                }
            }
            return result;
        }
    }
}
