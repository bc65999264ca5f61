// Part of a plain stand-in for the Unity engine (not Unity's code): object registry, life-cycle messages,
// destruction, Instantiate's deep copy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool isLoaded, building, isPrefab;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();     // creation order
        internal static readonly List<Component> components = new List<Component>();   // creation order
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();  // without DontDestroyOnLoad
        internal static SceneData activeScene, ddolScene;
        internal static SceneData prefabScene = new SceneData { name = "Prefabs", isPrefab = true };
        internal static SceneData creationTarget;   // scene being built or prefab "scene"
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        private static long serialCounter;

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            loadedScenes.Clear();
            activeScene = ddolScene = creationTarget = null;
            prefabScene = new SceneData { name = "Prefabs", isPrefab = true };
            coroutines.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
        }

        // ---------- registry ----------

        internal static SceneData TargetScene()
        {
            if (creationTarget != null) return creationTarget;
            if (activeScene == null)
            {
                activeScene = new SceneData { name = "Untitled", isLoaded = true };
                loadedScenes.Add(activeScene);
            }
            return activeScene;
        }

        internal static void Register(GameObject go)
        {
            go.serial = ++serialCounter;
            objects.Add(go);
            SceneData s = TargetScene();
            go.ownerScene = s;
            s.roots.Add(go);
        }

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            components.Add(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed) return null;
            if (type == typeof(Transform)) return go.transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            FillSerializedNulls(c, 0);
            AttachComponent(go, c);
            RefreshComponent(c);
            return c;
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            GameObject go = t.gameObject;
            SceneData rootScene = go.Root.ownerScene;
            if (t.parentTr == null)
            {
                if (go.ownerScene != null) go.ownerScene.roots.Remove(go);
                go.ownerScene = null;
            }
            else t.parentTr.children.Remove(t);
            t.parentTr = newParent;
            if (newParent != null) newParent.children.Add(t);
            else
            {
                go.ownerScene = rootScene;
                if (rootScene != null) rootScene.roots.Add(go);
            }
        }

        internal static void DontDestroyOnLoad(GameObject go)
        {
            if (go.transform.parent != null)
            {
                Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.ownerScene == null || go.ownerScene.isPrefab) return;
            if (ddolScene == null) ddolScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            go.ownerScene.roots.Remove(go);
            go.ownerScene = ddolScene;
            ddolScene.roots.Add(go);
        }

        // Active objects of loaded scenes (DontDestroyOnLoad too), oldest first.
        internal static IEnumerable<GameObject> FindableObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && go.IsLive) yield return go;
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in FindableObjects())
            {
                if (go is T g) { list.Add(g); continue; }
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        // ---------- life cycle ----------

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform ch in go.transform.children.ToArray())
                if (!ch.destroyed) Refresh(ch.gameObject);
        }

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object.
        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed || !(c is Behaviour b)) return;
            MonoBehaviour mb = b as MonoBehaviour;
            bool live = b.go.ActiveAndLive;
            if (live && !b.awoken)
            {
                b.awoken = true;
                if (mb != null) Send(mb, "Awake");
                live = !b.destroyed && b.go.ActiveAndLive;
            }
            bool want = live && b.enabled && !b.destroyed;
            if (want && !b.enableCalled)
            {
                b.enableCalled = true;
                b.EngineEnable();
                if (mb != null)
                {
                    Send(mb, "OnEnable");
                    if (!mb.started && !mb.startQueued && mb.enableCalled)
                    {
                        mb.startQueued = true;
                        startQueue.Add(mb);
                    }
                }
            }
            else if (!want && b.enableCalled)
            {
                b.enableCalled = false;
                if (mb != null) Send(mb, "OnDisable");
                b.EngineDisable();
            }
            if (mb != null && !b.go.activeInHierarchy) KillCoroutines(mb);
        }

        internal static void RunStarts()
        {
            if (startQueue.Count == 0) return;
            MonoBehaviour[] list = startQueue.ToArray();
            startQueue.Clear();
            foreach (MonoBehaviour mb in list)
            {
                mb.startQueued = false;
                if (mb.destroyed || mb.started || !mb.enableCalled) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        // Sends a per-frame message to every started, active and enabled behaviour.
        internal static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.started && mb.enableCalled && !mb.destroyed)
                    Send(mb, message);
            }
        }

        // The most derived declaration of the message (private ones too); with an argument, a
        // one-parameter form taking it is preferred, else the parameterless one.
        private static MethodInfo FindMessage(Type type, string name, Type argType)
        {
            string key = argType == null ? name : name + "/" + argType.FullName;
            if (messageCache.TryGetValue((type, key), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) { found = m; break; }
                    if (ps.Length == 0 && found == null) found = m;
                }
            }
            messageCache[(type, key)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, arg == null ? null : arg.GetType());
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        // A script exception is logged and the frame goes on, as in the engine.
        internal static void LogException(Exception ex)
        {
            string text = "Exception: " + ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace;
            Debug.messages.Add(text);
            Console.Error.WriteLine(text);
        }

        // ---------- destruction ----------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + Math.Max(0f, t)));
        }

        internal static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < destroyQueue.Count; i++)
                {
                    if (destroyQueue[i].Value <= Time.timeD + 1e-6)
                    {
                        due.Add(destroyQueue[i].Key);
                        destroyQueue.RemoveAt(i--);
                    }
                }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.Log("Destroying the transform component is not allowed.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            SetDestroying(go);
            Refresh(go);           // OnDisable
            SendOnDestroy(go);
            Transform t = go.transform;
            if (t.parentTr != null) t.parentTr.children.Remove(t);
            else if (go.ownerScene != null) go.ownerScene.roots.Remove(go);
            MarkDestroyed(go);
        }

        private static void SetDestroying(GameObject go)
        {
            go.destroying = true;
            foreach (Transform ch in go.transform.children) SetDestroying(ch.gameObject);
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            foreach (Transform ch in go.transform.children.ToArray()) SendOnDestroy(ch.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                components.Remove(c);
                if (c is MonoBehaviour mb) KillCoroutines(mb);
            }
            foreach (Transform ch in go.transform.children) MarkDestroyed(ch.gameObject);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                if (mb != null) Send(mb, "OnDisable");
                b.EngineDisable();
            }
            if (mb != null && mb.awoken) Send(mb, "OnDestroy");
            c.destroyed = true;
            c.go.components.Remove(c);
            components.Remove(c);
            if (mb != null) KillCoroutines(mb);
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject;
            if (src == null && original is Component comp) src = comp.gameObject;
            // Only GameObjects and components can be copied here; Unity's Instantiate also copies
            // other objects, such as a ScriptableObject.
            if (src == null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, kv.Value, map, 0);
                    FillSerializedNulls(kv.Value, 0);
                }
            root.constructing = false;
            Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            if (parent == null) go.constructing = true;
            go.tag = src.tag;
            go.layer = src.layer;
            go.selfActive = src.selfActive;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            if (parent != null) Reparent(go.transform, parent.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                AttachComponent(go, copy);
                map[c] = copy;
            }
            foreach (Transform ch in src.transform.children.ToArray())
                if (!ch.destroyed) CloneTree(ch.gameObject, go, map);
            return go;
        }

        // A copy of an asset-like object (StateMachineBehaviour) with its serialized fields.
        internal static T CloneAsset<T>(T src) where T : Object
        {
            T copy = (T)Activator.CreateInstance(src.GetType(), true);
            copy.name = src.name;
            CopyFields(src, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            FillSerializedNulls(copy, 0);
            return copy;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializableType(f.FieldType)) yield return f;
                }
            }
        }

        // As the engine's serializer does for objects made in the editor: serialized strings, lists,
        // arrays and [Serializable] objects are never null ("" or empty instead).
        private static void FillSerializedNulls(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || f.GetValue(target) != null) continue;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType) f.SetValue(target, Activator.CreateInstance(ft));
                else if (depth < 5)
                {
                    object inst = NewInstance(ft);
                    FillSerializedNulls(inst, depth + 1);
                    f.SetValue(target, inst);
                }
            }
        }

        private static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        // Copies the fields the engine would serialize: public or [SerializeField], not [NonSerialized],
        // not static/readonly/const, of a serializable type; walks base types.
        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        private static bool IsSerializableType(Type t)
        {
            // Every value type passes, including a custom struct without [Serializable]. Unity's
            // serializer skips such a struct, so a copy made here carries values that Unity would
            // not copy.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // A list of lists or an array of arrays passes this check, though Unity's serializer
            // does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (!t.IsClass || t.IsAbstract || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)) return false;
            string ns = t.Namespace ?? "";
            return !(ns == "System" || ns.StartsWith("System."));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type vt = value.GetType();
            if (vt.IsValueType || value is string) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth >= 10 || !IsSerializableType(vt)) return null;
            object inst = NewInstance(vt);
            CopyFields(value, inst, map, depth + 1);
            return inst;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Add(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield.
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!moved) { co.stack.RemoveAt(co.stack.Count - 1); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Add(nested); continue; }
                // Any other yielded value resumes on the next frame, including WaitForEndOfFrame
                // and WaitForFixedUpdate. Unity resumes those at the end of the current frame and
                // after the next physics step.
                co.resumeFrame = Host.frameCount + 1;
                co.resumeTime = double.NegativeInfinity;
                co.waitFor = null;
                co.waitOp = null;
                if (y is WaitForSeconds w) co.resumeTime = Time.timeD + w.seconds;
                else if (y is Coroutine c) co.waitFor = c;
                else if (y is AsyncOperation op) co.waitOp = op;
                return;
            }
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Host.frameCount < co.resumeFrame || Time.timeD < co.resumeTime - 1e-6) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.waitOp != null && !co.waitOp.isDone) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void KillCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, mb)) co.done = true;
        }
    }
}
