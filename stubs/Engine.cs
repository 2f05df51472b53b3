// Stand-in for the Unity engine's frame loop, physics and mouse events, written for this project from
// what src/ needs. It is not Unity: the host (the start program and the tests) drives it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static int frames;
        private static readonly List<(IEnumerator routine, float due)> waiting = new List<(IEnumerator, float)>();
        private static GameObject pressed;
        private static bool pressing, releasing;

        public static void Reset() {
            scene.Clear();
            waiting.Clear();
            frames = 0;
            pressed = null;
        }

        /// <summary>
        /// Presses target at a screen point from the next frame on, until Release.
        /// </summary>
        public static void Press(GameObject target, Vector3 screenPoint) {
            Input.mousePosition = screenPoint;
            pressed = target;
            pressing = true;
        }

        public static void Release() {
            releasing = true;
        }

        public static void Run(float seconds) {
            for (int n = (int)System.Math.Round(seconds / Time.deltaTime); n > 0; n--) {
                Step();
            }
        }

        /// <summary>
        /// One frame: Start, FixedUpdate, the physics step, mouse events, Update, due coroutines.
        /// </summary>
        public static void Step() {
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started)) {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled)) {
                script.Call("FixedUpdate");
            }
            Physics();
            Mouse();
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled)) {
                script.Call("Update");
            }
            foreach (var entry in waiting.Where(w => w.due <= Time.time + 0.001f).ToList()) {
                waiting.Remove(entry);
                Resume(entry.routine);
            }
            frames++;
        }

        internal static void Resume(IEnumerator routine) {
            if (routine.MoveNext()) {
                waiting.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? Time.deltaTime)));
            }
        }

        private static List<MonoBehaviour> Scripts() {
            return scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Gravity moves the bodies that are not kinematic; one that sinks through the top face of a
        /// body with an enabled BoxCollider, overlapping it on x, rests on it and takes its velocity.
        /// </summary>
        private static void Physics() {
            List<Rigidbody> bodies = scene.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null).ToList();
            foreach (Rigidbody body in bodies.Where(b => b.isKinematic && !b.moved)) {
                body.velocity = new Vector3(0, 0);
            }
            foreach (Rigidbody body in bodies.Where(b => !b.isKinematic)) {
                if (body.useGravity) {
                    body.velocity.y -= 9.81f * Time.deltaTime;
                }
                Transform self = body.transform;
                self.position = self.position + body.velocity * Time.deltaTime;
                foreach (Rigidbody other in bodies.Where(b => b != body && b.GetComponent<BoxCollider>()?.enabled == true)) {
                    Transform below = other.transform;
                    float top = below.position.y + below.localScale.y / 2;
                    if (Mathf.Abs(self.position.x - below.position.x) < (self.localScale.x + below.localScale.x) / 2
                        && self.position.y - self.localScale.y / 2 < top && self.position.y > top) {
                        self.position.y = top + self.localScale.y / 2;
                        body.velocity = other.velocity;
                    }
                }
            }
            bodies.ForEach(b => b.moved = false);
        }

        // OnMouseDown on the press frame, OnMouseDrag on every held frame, OnMouseUp on release,
        // each only while the pressed object's BoxCollider is enabled.
        private static void Mouse() {
            if (pressed == null) {
                return;
            }
            GameObject target = pressed;
            string[] events = releasing ? new[] { "OnMouseUp" } : pressing ? new[] { "OnMouseDown", "OnMouseDrag" } : new[] { "OnMouseDrag" };
            if (releasing) {
                pressed = null;
            }
            pressing = releasing = false;
            if (target.GetComponent<BoxCollider>()?.enabled != true) {
                return;
            }
            foreach (string name in events) {
                target.components.OfType<MonoBehaviour>().ToList().ForEach(s => s.Call(name));
            }
        }
    }
}
