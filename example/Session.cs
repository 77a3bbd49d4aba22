/*
 * Drives a run of the game by text commands: Start clears the engine, registers the Boot and Game
 * scenes and loads Boot. Each line passed to Run then either advances time in whole frames of
 * FrameTime or imitates input on a named object. Find resolves targets by matching an active
 * object's name or a button's label, and ranks visible objects first, then those under later
 * roots. Click and Drag move Input.mousePosition to the target and call the pointer handler
 * interfaces on it directly, running frames between drag steps. Every Unity log message goes to
 * the output from construction until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the engine's part for one run: registers and loads the scenes, runs frames of 0.1 s and
    /// carries out the typed commands (wait, click, drag, key, show). Every log line goes to the
    /// output as it happens.
    /// </summary>
    public class Session : IDisposable
    {
        /// <summary>
        /// Length of every simulated frame in seconds. Wait turns a duration into a whole count of
        /// these, so wait 1 runs 10 frames and anything under 0.05 s runs none.
        /// </summary>
        public const float FrameTime = 0.1f;
        readonly TextWriter _out;

        public Session(TextWriter output)
        {
            _out = output;
            // Both the current and the default culture are set to invariant, so numbers printed by
            // Show (vectors, colours, "0.##" formats) use a dot as decimal separator on any
            // machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The handler stays on the static log event until Dispose, so a Session that is never
            // disposed keeps writing to its writer.
            Application.logMessageReceived += Print;
        }

        void Print(string message, string stackTrace, LogType type)
        {
            // Plain messages are written as they are, and other types get their type as a prefix,
            // as in "Error: ...". The stack trace is dropped.
            _out.WriteLine(type == LogType.Log ? message : type + ": " + message);
        }

        public void Dispose() { Application.logMessageReceived -= Print; }

        public void Start()
        {
            // Reset comes first because the scene list only grows. Without it, a second Start
            // would keep the previous run's objects and add Boot and Game again after the old
            // entries.
            Engine.Reset();
            Engine.RegisterScene("Boot", Scenes.Boot);
            Engine.RegisterScene("Game", Scenes.Game);
            Engine.Start();
        }

        public void Wait(float seconds)
        {
            // The frame count is rounded to the nearest whole number, and a zero or negative
            // duration runs no frame.
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
        }

        public void Run(string line)
        {
            // Only the first space splits, so the argument keeps its own spaces: "click New Game"
            // gives "click" and "New Game". A blank line gives the command "", which does nothing.
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            const string usage = "Commands: wait <seconds>, click <name or label>, drag <from> <to|nothing>, key <KeyCode>[+<KeyCode>], show [<name>]";
            float seconds;
            switch (words[0])
            {
                case "": break;
                case "wait":
                    // Text that is not a number prints the usage instead of waiting.
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
                    else _out.WriteLine(usage);
                    break;
                case "click": Use(arg, Click); break;
                case "drag":
                    // The target is the text after the last space, so the source may contain
                    // spaces but the target may not. "drag Red Card Slot" drags "Red Card" onto
                    // "Slot", and "drag Card" drops Card on nothing.
                    int split = arg.LastIndexOf(' ');
                    string to = split < 0 ? "nothing" : arg.Substring(split + 1);
                    Use(split < 0 ? arg : arg.Substring(0, split), from =>
                    {
                        // The target is looked up only after the source is found. "nothing" drops
                        // at the screen centre with no object under the pointer.
                        if (to == "nothing") Drag(from, null);
                        else Use(to, target => Drag(from, target));
                    });
                    break;
                case "key": Key(arg); break;
                case "show": if (arg.Length == 0) Show(); else Use(arg, Show); break;
                default: _out.WriteLine(usage); break;
            }
        }

        void Use(string name, Action<GameObject> action)
        {
            GameObject target = Find(name);
            if (target == null) _out.WriteLine("Nothing active is named or labelled \"" + name + "\".");
            else action(target);
        }

        // ---- finding what is on screen ----------------------------------------------------------

        static IEnumerable<GameObject> Active()
        {
            // Objects whose name starts with "~" are left out. The tween runner and the
            // connector's request objects are named that way, so they never match a command or
            // show in a listing.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => !g.name.StartsWith("~"));
        }

        static string Label(GameObject g)
        {
            // Joins the non-empty texts of enabled Text components on the object and its active
            // children with single spaces: a button whose children read "New" and "Game" has the
            // label "New Game".
            return string.Join(" ", g.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));
        }

        static Vector3 ScreenPoint(GameObject g)
        {
            // An object with a RectTransform is taken to hold screen coordinates already, and any
            // other object is projected through the main camera.
            return g.transform is RectTransform ? g.transform.position : Camera.main.WorldToScreenPoint(g.transform.position);
        }

        /// <summary>On screen: inside the screen and under no disabled canvas.</summary>
        public static bool Visible(GameObject g)
        {
            // A disabled Canvas on the object or on any ancestor hides it.
            for (var t = g.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            Vector3 p = ScreenPoint(g);
            // A pixel of slack on each side keeps objects lying exactly on the screen edge
            // visible. Depth is not checked.
            return p.x >= -1 && p.x <= Screen.width + 1 && p.y >= -1 && p.y <= Screen.height + 1;
        }

        /// <summary>The active object with that name, or the button with that label, on screen and on top first; "name#2" takes the second.</summary>
        public static GameObject Find(string name)
        {
            // A "#n" suffix picks the n-th match in ranked order: "Card#2" searches for "Card" and
            // takes the second. A '#' at the very start stays part of the name.
            int index = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
            var all = Active().ToList();
            // Roots keep the order Active returns them in. Among equally visible matches, one
            // whose root comes later in this list ranks higher.
            var roots = all.Where(g => g.transform.parent == null).ToList();
            // Visible ones first, and of those the newest root (the popup on top) first.
            var found = all.Where(g => g.name == name || g.GetComponent<Button>() != null && Label(g) == name)
                .OrderBy(g => Visible(g) ? 0 : 1).ThenByDescending(g => roots.IndexOf(Root(g))).ToList();
            // Too few matches for the index gives null, as "Card#3" does when there are two cards.
            return found.Count >= index ? found[index - 1] : null;
        }

        static GameObject Root(GameObject g)
        {
            var t = g.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        // ---- input -------------------------------------------------------------------------------

        static GameObject Handler<T>(GameObject g)
        {
            // Walks from the object up through its parents and returns the first one that has a
            // component of type T, as UI events bubble to the nearest handler. Returns null when
            // none has one.
            for (var t = g.transform; t != null; t = t.parent) if (t.GetComponents<T>().Length > 0) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject g, Action<T> call)
        {
            // A null object, or one with no handler in its chain, is skipped without output.
            var handler = g == null ? null : Handler<T>(g);
            if (handler == null) return;
            // Every matching component on the handler object is called. An exception is logged,
            // reaches the output through Print, and stops the calls to the remaining components.
            try { foreach (var h in handler.GetComponents<T>()) call(h); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static PointerEventData Pointer(GameObject over)
        {
            // A fresh event is built for each call from the current mouse position. The raycast
            // object tells handlers what is under the pointer, and it is null when dropping on
            // nothing.
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            data.pointerCurrentRaycast.gameObject = over;
            return data;
        }

        void Click(GameObject target)
        {
            // The mouse moves first because Pointer reads Input.mousePosition each time it builds
            // an event.
            Input.mousePosition = ScreenPoint(target);
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(Pointer(target)));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(Pointer(target)));
        }

        /// <summary>Begin on one object, drag over the other, end there; a frame passes between the steps.</summary>
        void Drag(GameObject from, GameObject to)
        {
            Input.mousePosition = ScreenPoint(from);
            // Drag events go to the nearest drag handler in the parent chain, or to the object
            // itself if there is none. Pointer down goes to the nearest down handler.
            var dragged = Handler<IDragHandler>(from) ?? from;
            Send<IPointerDownHandler>(from, h => h.OnPointerDown(Pointer(from)));
            Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(Pointer(from)));
            // A frame runs after the begin, so Update and tweens react before the pointer moves.
            Wait(FrameTime);
            // Dropping on nothing puts the pointer at the screen centre, for example (960, 540) on
            // a 1920 by 1080 screen.
            Input.mousePosition = to == null ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0) : ScreenPoint(to);
            Send<IDragHandler>(dragged, h => h.OnDrag(Pointer(to)));
            Wait(FrameTime);
            Send<IEndDragHandler>(dragged, h => h.OnEndDrag(Pointer(to)));
        }

        /// <summary>Presses and releases a key, holding the ones before "+" meanwhile.</summary>
        void Key(string keys)
        {
            var codes = new List<KeyCode>();
            foreach (var k in keys.Split('+'))
            {
                // Every name is checked before any key goes down, so one unknown name aborts the
                // whole command. Names are case-insensitive, so "space" gives KeyCode.Space.
                if (!Enum.TryParse(k, true, out KeyCode code)) { _out.WriteLine("No key is called \"" + k + "\"."); return; }
                codes.Add(code);
            }
            // For "LeftShift+Tab", both keys are held for one frame, Tab is released while Shift
            // is held for another frame, and then everything is released. A single key is held for
            // one frame and released for one.
            foreach (var k in codes) Input.SetKey(k, true);
            Wait(FrameTime);
            Input.SetKey(codes.Last(), false);
            Wait(FrameTime);
            foreach (var k in codes) Input.SetKey(k, false);
        }

        // ---- show --------------------------------------------------------------------------------

        void Show()
        {
            // Text objects inside a button that has already been shown are collected here. This
            // keeps a label printed as "[...]" from being printed again when its Text object comes
            // up later in the loop.
            var inButtons = new HashSet<GameObject>();
            foreach (var g in Active().Where(Visible))
            {
                if (g.GetComponent<Button>() != null)
                {
                    foreach (var t in g.GetComponentsInChildren<Text>()) inButtons.Add(t.gameObject);
                    string label = Label(g);
                    // A button with no visible text is shown by its object name instead.
                    _out.WriteLine("[" + (label.Length > 0 ? label : g.name) + "]");
                }
                var text = g.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && !inButtons.Contains(g)) _out.WriteLine(text.text);
                var tmp = g.GetComponent<TextMeshPro>();
                if (tmp != null && tmp.enabled && !string.IsNullOrEmpty(tmp.text)) _out.WriteLine(tmp.text);
            }
        }

        void Show(GameObject target)
        {
            var rect = target.transform as RectTransform;
            _out.WriteLine(target.name + ": active=" + target.activeInHierarchy + " position=" + target.transform.position + " local=" + target.transform.localPosition
                + " scale=" + target.transform.localScale + (rect != null ? " size=" + rect.sizeDelta : string.Empty));
            // Inactive children are included and marked "(inactive)". Components that Describe
            // does not know, such as the Transform, print nothing.
            foreach (var c in target.GetComponentsInChildren<Component>(true))
            {
                // The target's own components get no path, and a child's components get the path
                // below the target, as in "Image Panel/Icon: ...".
                string name = (c.transform == target.transform ? "" : " " + Path(c.transform, target.transform)) + (c.gameObject.activeInHierarchy ? "" : " (inactive)");
                string state = Describe(c);
                if (state != null) _out.WriteLine("  " + c.GetType().Name + name + ": " + state);
            }
        }

        static string Path(Transform t, Transform root)
        {
            // Builds the path from just below root down to t. If t is not under root, the path
            // starts at its scene root.
            return t.parent == null || t.parent == root ? t.name : Path(t.parent, root) + "/" + t.name;
        }

        static string Describe(Component c)
        {
            // The first matching case wins. Unlisted types give null, which Show takes as nothing
            // to print.
            switch (c)
            {
                case Image i: return "sprite=" + (i.sprite ? i.sprite.name : "none") + " color=" + i.color + " enabled=" + i.enabled
                    + (i.transform is RectTransform r ? " size=" + r.sizeDelta : string.Empty);
                case Text t: return "\"" + t.text + "\" color=" + t.color + " enabled=" + t.enabled;
                case TextMeshPro t: return "\"" + t.text + "\" color=" + t.color;
                case SpriteRenderer s: return "sprite=" + (s.sprite ? s.sprite.name : "none") + " color=" + s.color + " enabled=" + s.enabled;
                case AudioSource a:
                    return "clip=" + (a.clip ? a.clip.name : "none") + " volume=" + a.volume.ToString("0.##") + " playing=" + a.isPlaying
                        + " oneShot=" + (a.lastOneShot ? a.lastOneShot.name : "none") + " oneShots=" + a.oneShotCount + " scheduled=" + a.scheduledTime.ToString("0.#");
                case Light l: return "intensity=" + l.intensity.ToString("0.##") + " color=" + l.color;
                case ParticleSystem p: return "startSpeed=" + p.main.startSpeed.constant + " plays=" + p.playCount;
                case Button b: return "interactable=" + b.interactable;
                case Canvas v: return "enabled=" + v.enabled;
                default: return null;
            }
        }
    }
}
