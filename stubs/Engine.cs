// Stand-in for the engine's player loop, and the host's side of it: scenes registered by name and
// built as the engine would load them, frames of a given length (Start, input, Update, pointer and
// mouse events, coroutines, tweens, scene load), typed input, and a list of what is visible.
// Nothing here is called from the game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static bool Building;
        internal static int Frame;

        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static string _pendingScene;
        private static GameObject _pointerTarget;
        private static GameObject _mouseTarget;

        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Every line that Debug printed since the last Reset.
        /// </summary>
        public static List<string> Log { get; } = new List<string>();

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        /// <summary>
        /// Drops every object, tween, scene and setting, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToList()) go.destroyed = true;
            foreach (Component c in Components) c.destroyed = true;
            Objects.Clear();
            Components.Clear();
            Coroutines.Clear();
            DG.Tweening.DOTween.Tweens.Clear();
            _scenes.Clear();
            Log.Clear();
            _pendingScene = ActiveScene = null;
            _pointerTarget = _mouseTarget = null;
            QuitRequested = false;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }

        public static bool LoadFirstScene(string name)
        {
            if (!_scenes.ContainsKey(name)) return false;
            LoadNow(name);
            return true;
        }

        /// <summary>
        /// One frame of the given length in seconds of unscaled time.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            RunPendingStarts();
            Input.BeginFrame();
            // Only Update is sent each frame; FixedUpdate and LateUpdate, which Unity also calls,
            // are never sent here.
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            }
            RunPointerEvents();
            foreach (Coroutine co in Coroutines.ToList())
            {
                if (!co.done && co.lastStep < Frame && co.Ready()) co.Step();
            }
            Coroutines.RemoveAll(co => co.done);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            Input.EndFrame();

            if (_pendingScene != null) LoadNow(_pendingScene);
        }

        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0f);

        public static void PressMouse(int button) => Input.Press(button);

        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>
        /// The active object of that name, last created first, or null.
        /// </summary>
        public static GameObject FindActive(string name) =>
            Objects.LastOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// Screen point of an object: a UI object's centre, or a world object through the main
        /// camera.
        /// </summary>
        public static Vector3 ScreenPointOf(GameObject go)
        {
            if (go.transform is RectTransform) return go.transform.position;
            BoxCollider box = go.GetComponent<BoxCollider>();
            Vector3 world = go.transform.position + (box != null ? box.center : Vector3.zero);
            return Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>
        /// Each active object, indented under its parent, with what a player would see of it.
        /// </summary>
        public static string DescribeVisible()
        {
            var text = new StringBuilder();
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "scene {0}, time {1:0.00}", ActiveScene, Time.time));
            void Visit(Transform node, int depth)
            {
                if (!node.gameObject.activeInHierarchy) return;
                var parts = node.gameObject.components.Select(c => c.Describe()).Where(d => d != null);
                text.Append(new string(' ', depth * 2)).Append(node.gameObject.name);
                string details = string.Join(", ", parts);
                text.AppendLine(details.Length > 0 ? ": " + details : "");
                foreach (Transform child in node) Visit(child, depth + 1);
            }
            foreach (GameObject root in Objects.Where(o => o.transform.parent == null).ToList()) Visit(root.transform, 0);
            return text.ToString();
        }

        internal static void RequestScene(string name)
        {
            if (!_scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            _pendingScene = name;
        }

        private static void LoadNow(string name)
        {
            _pendingScene = null;
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.persistent).ToList()) DestroyObject(go);
            DG.Tweening.DOTween.Tweens.RemoveAll(t => !(t.target is Object target) || target == null);
            _pointerTarget = _mouseTarget = null;
            ActiveScene = name;
            Print($"[scene] {name}");

            int firstNew = Components.Count;
            Building = true;
            try { _scenes[name](); }
            finally { Building = false; }
            foreach (Component c in Components.Skip(firstNew).ToList())
            {
                if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
            }
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyObject(child.gameObject);
            foreach (MonoBehaviour mb in EnabledBehaviours(go)) Send(mb, "OnDisable");
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            go.transform.parent = null;
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            Objects.Remove(go);
            Components.RemoveAll(c => c.gameObject == go || c.destroyed);
        }

        /// <summary>
        /// Awake the first time, then OnEnable if enabled.
        /// </summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour first) Send(first, "Awake");
            }
            if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>
        /// Also prints each text that the activation brings into view.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            foreach (UI.Text text in go.components.OfType<UI.Text>()) Print($"[shown] {go.name}: \"{text.text.Replace("\n", "\\n")}\"");
            foreach (Component c in go.components.ToList())
            {
                if (go.activeInHierarchy && !c.destroyed) Wake(c);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        internal static List<MonoBehaviour> EnabledBehaviours(GameObject go)
        {
            var result = new List<MonoBehaviour>();
            if (!go.activeInHierarchy) return result;
            result.AddRange(go.components.OfType<MonoBehaviour>().Where(m => m.awoken && m.enabled));
            foreach (Transform child in go.transform) result.AddRange(EnabledBehaviours(child.gameObject));
            return result;
        }

        /// <summary>
        /// Calls the named lifecycle method, private ones and those of base classes included; an
        /// exception is printed, as the engine does, and the frame goes on.
        /// </summary>
        internal static void Send(Component target, string method)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == 0);
                }
                _methods[(type, method)] = info;
            }
            if (info == null) return;
            try
            {
                info.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"Exception: {e.InnerException}");
            }
        }

        internal static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        private static IEnumerable<T> Live<T>() => Components.ToList().OfType<T>();

        private static void RunPendingStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                {
                    if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = any = true;
                    Send(mb, "Start");
                }
            }
        }

        private static void RunPointerEvents()
        {
            GameObject under = null;
            if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity))
            {
                under = hit.collider.gameObject;
            }

            GameObject pointer = null;
            // Any active UI rectangle under the mouse can take the pointer, and the one created
            // last wins; Unity's GraphicRaycaster hits only graphics marked as raycast targets and
            // orders them by canvas drawing order.
            foreach (GameObject go in Objects.AsEnumerable().Reverse())
            {
                if (go.transform is RectTransform rt && go.activeInHierarchy && Contains(rt, Input.mousePosition))
                {
                    pointer = HandlerObject(go);
                    if (pointer != null) break;
                }
            }
            pointer ??= under == null ? null : HandlerObject(under);

            var data = new PointerEventData();
            if (pointer != _pointerTarget)
            {
                if (_pointerTarget != null) Handlers<IPointerExitHandler>(_pointerTarget).ForEach(h => h.OnPointerExit(data));
                _pointerTarget = pointer;
                if (pointer != null) Handlers<IPointerEnterHandler>(pointer).ForEach(h => h.OnPointerEnter(data));
            }
            if (under != _mouseTarget)
            {
                if (_mouseTarget != null) SendAll(_mouseTarget, "OnMouseExit");
                _mouseTarget = under;
                if (under != null) SendAll(under, "OnMouseEnter");
            }
            // Clicks go out on the frame the button is pressed, unlike Unity, where OnPointerClick
            // comes when the button is released over the same object that got the press.
            if (Input.GetMouseButtonDown(0))
            {
                if (pointer != null && pointer.activeInHierarchy) Handlers<IPointerClickHandler>(pointer).ForEach(h => h.OnPointerClick(data));
                // OnMouseUp, OnMouseDrag and OnMouseOver are never sent in this stub, though Unity
                // sends them.
                if (under != null && under.activeInHierarchy) SendAll(under, "OnMouseDown");
            }
        }

        private static bool Contains(RectTransform rt, Vector3 point)
        {
            // Position is taken as the centre and scale is ignored, unlike Unity, where a
            // RectTransform's area also depends on its pivot and on the scales of its parents.
            Vector3 centre = rt.position;
            return Mathf.Abs(point.x - centre.x) <= rt.sizeDelta.x / 2f && Mathf.Abs(point.y - centre.y) <= rt.sizeDelta.y / 2f;
        }

        private static GameObject HandlerObject(GameObject go)
        {
            for (Transform node = go.transform; node != null; node = node.parent)
            {
                if (node.gameObject.components.Any(c => c is IEventSystemHandler)) return node.gameObject;
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) =>
            go.components.Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled)).OfType<T>().ToList();

        private static void SendAll(GameObject go, string method)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToList()) Send(mb, method);
        }
    }
}
