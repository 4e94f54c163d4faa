// The one host-facing class of the engine stand-in (not Unity API): it holds the scene, runs one
// frame of a given length (Start, FixedUpdate steps with Rigidbody motion, Update, Invoke,
// coroutines, end-of-frame destruction) and clears everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static float fixedTime;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at, repeat;
        }

        internal static List<GameObject> SceneObjects() { return scene; }

        internal static void AddToScene(GameObject go)
        {
            scene.Add(go);
            foreach (Transform child in go.transform.children) AddToScene(child.gameObject);
        }

        /// <summary>Makes a GameObject tree a resource for Resources.Load: it leaves the scene, never
        /// runs, and is activated so that its copies are active. Build it inactive so it does not wake.</summary>
        public static void Register(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null)
            {
                MarkAsset(go);
                go.activeSelfValue = true;
            }
            Resources.registered[path] = asset;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
        }

        /// <summary>Runs one frame of the given length in seconds (real time; scaled by Time.timeScale).</summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.realtimeSinceStartup += seconds;
            RunStarts();

            float frameEnd = Time.time + Time.deltaTime;
            while (fixedTime + Time.fixedDeltaTime <= frameEnd + 1e-6f && Time.timeScale > 0)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.time = fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in Running()) ((MonoBehaviour)b).CallMessage("FixedUpdate", null);
                foreach (GameObject go in scene.ToArray())
                {
                    if (!go.activeInHierarchy) continue;
                    Rigidbody body = go.GetComponent<Rigidbody>();
                    if (body != null && !body.isKinematic) go.transform.position += body.velocity * Time.fixedDeltaTime;
                }
            }
            Time.time = frameEnd;
            Time.deltaTime = seconds * Time.timeScale;

            RunStarts();
            // Only FixedUpdate and Update are sent in a frame: LateUpdate never runs here, whereas
            // Unity calls it after Update each frame.
            foreach (Behaviour b in Running()) ((MonoBehaviour)b).CallMessage("Update", null);
            RunInvocations();
            // A coroutine that yields null or any value Ready does not know resumes at this call
            // every frame, including the frame whose Start or Update started it. In Unity,
            // yielding null resumes on the next frame.
            RunCoroutines();
            RunDestroys();
        }

        /// <summary>Runs frames of the given length until the seconds have passed.</summary>
        public static void Run(float seconds, float frame = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += frame) Frame(frame);
        }

        static List<Behaviour> Running()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in scene.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                    {
                        var b = c as MonoBehaviour;
                        if (b != null && b.enabledCalled && b.started && !b.destroyed) list.Add(b);
                    }
            return list;
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (GameObject go in scene.ToArray())
                    if (go.activeInHierarchy)
                        foreach (Component c in go.components.ToArray())
                        {
                            var b = c as MonoBehaviour;
                            if (b == null || b.started || !b.enabledCalled || b.destroyed) continue;
                            b.started = any = true;
                            b.CallMessage("Start", null);
                        }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && (methodName == null || co.methodName.Contains("<" + methodName + ">"))) co.done = true;
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator) { co.stack.Push((IEnumerator)current); continue; }
                co.waitingFor = current;
                if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingFor;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Schedule(MonoBehaviour target, string method, float delay, float repeat)
        {
            invocations.Add(new Invocation { target = target, method = method, at = Time.time + delay, repeat = repeat });
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.at > Time.time + 1e-5f || !invocations.Contains(i)) continue;
                if (i.repeat >= 0) i.at += Math.Max(i.repeat, 1e-3f); else invocations.Remove(i);
                if (i.target.destroyed) { invocations.Remove(i); continue; }
                if (i.target.gameObject.activeInHierarchy) i.target.CallMessage(i.method, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) go.Deactivated();
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) ((MonoBehaviour)c).CallMessage("OnDestroy", null);
                    c.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                scene.Remove(go);
            }
            else if (obj is Component)
            {
                var c = (Component)obj;
                if (c is Behaviour) ((Behaviour)c).Deactivate();
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) ((MonoBehaviour)c).CallMessage("OnDestroy", null);
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Clears the scene as unloading it would (its objects are disabled, then gone), and
        /// the resources, coroutines, timers, input and the level; the data folder and PlayerPrefs
        /// are re-read from persistentDataPath on next use.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) go.Deactivated();
            // No OnDestroy is sent here, while Unity sends OnDestroy to each awoken script of a
            // scene that unloads.
            foreach (GameObject go in scene.ToArray())
                foreach (Component c in go.components) c.destroyed = true;
            foreach (GameObject go in scene) go.destroyed = true;
            scene.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroys.Clear();
            Resources.registered.Clear();
            Time.time = Time.realtimeSinceStartup = fixedTime = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Input.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
        }
    }
}
