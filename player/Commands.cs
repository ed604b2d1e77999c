// The player's commands, one a line (tests drive the game with the same calls):
//   scene NAME | click PATH [N] | key KEY [SECONDS] | stick ANGLE SECONDS | swipe DY | collide A B |
//   velocity NAME X Y Z | wait SECONDS | show PATH | tree | quit
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Execute turns one text line into a call and returns the text to print, or null when there is
    /// nothing to report; lookup failures and bad arguments come back as strings rather than
    /// exceptions.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Invariant culture makes "0.5" parse and print the same way whatever the machine's
        /// locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string Execute(string line)
        {
            // Splitting into at most two parts keeps everything after the command word as one
            // argument, so a path with spaces such as "GUI Root/Back" survives.
            string[] w = line.Trim().Split(' ', 2);
            string arg = w.Length > 1 ? w[1].Trim() : "";
            try
            {
                switch (w[0])
                {
                    // A blank or all-space line trims to "", so it does nothing and prints
                    // nothing.
                    case "": return null;
                    case "scene": Engine.LoadScene(arg); Engine.Step(); return null;
                    case "click":
                        {
                            int n;
                            // Only a trailing integer counts as the index: "click GUI Root/Back 2"
                            // gives path "GUI Root/Back" and n 2, while "click GUI Root" finds
                            // "Root" is not a number and clicks the first "GUI Root".
                            int space = arg.LastIndexOf(' ');
                            if (space > 0 && int.TryParse(arg.Substring(space + 1), out n)) arg = arg.Substring(0, space);
                            else n = 1;
                            return Click(arg, n) ? null : "no active object " + arg;
                        }
                    case "key":
                        {
                            string[] a = arg.Split(' ');
                            // The key name is matched ignoring case, e.g. "key space 0.5"; without
                            // seconds the hold time is 0.
                            Key((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true), a.Length > 1 ? Num(a[1]) : 0);
                            return null;
                        }
                    case "stick":
                        {
                            string[] a = arg.Split(' ');
                            Stick(Num(a[0]), Num(a[1]));
                            return null;
                        }
                    case "swipe": Swipe(Num(arg)); return null;
                    case "collide":
                        {
                            string[] a = arg.Split(' ');
                            GameObject x = Find(a[0]), y = Find(a[1]);
                            // When both names are missing, only the first is reported.
                            if (x == null || y == null) return "no object " + (x == null ? a[0] : a[1]);
                            Engine.Collide(x, y);
                            Engine.Run(0.05f);
                            return null;
                        }
                    case "velocity":
                        {
                            string[] a = arg.Split(' ');
                            GameObject go = Find(a[0]);
                            // The object must exist and have a Rigidbody; the three components
                            // follow the name in order, e.g. "velocity Character 0 10 0".
                            if (go == null || go.rigidbody == null) return "no body " + a[0];
                            go.rigidbody.velocity = new Vector3(Num(a[1]), Num(a[2]), Num(a[3]));
                            Engine.Step();
                            return null;
                        }
                    case "wait": Engine.Run(Num(arg)); return null;
                    case "show": return Show(arg);
                    case "tree": return Tree();
                    case "quit": Engine.QuitRequested = true; return null;
                    default: return "unknown command " + w[0];
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                return "bad command: " + line;
            }
        }

        static float Num(string s) { return float.Parse(s, Inv); }

        // An object by name or path, active or not.
        public static GameObject Find(string path)
        {
            // Inactive objects are invisible to GameObject.Find, so the fallback searches every
            // scene object by matching the path from its last part.
            GameObject active = GameObject.Find(path);
            if (active != null) return active;
            string[] parts = path.Split('/');
            return Engine.SceneObjects().FirstOrDefault(go => At(go, parts));
        }

        /// <summary>
        /// The path is matched from the object upward and need not reach the root:
        /// "Setting/SettingButton" matches GUI Root/Setting/SettingButton, because i drops below 0
        /// once "Setting" matches, before GUI Root is checked.
        /// </summary>
        static bool At(GameObject go, string[] parts)
        {
            Transform t = go.transform;
            int i = parts.Length - 1;
            for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
            return i < 0;
        }

        // A tap on the nth active object at the path (1 the first): its listeners get NGUI's OnClick message.
        public static bool Click(string path, int n = 1)
        {
            string[] parts = path.Split('/');
            // Matches are counted in SceneObjects order; n of 1 skips none, and Skip treats 0 or a
            // negative count the same as no skip.
            GameObject go = Engine.SceneObjects().Where(g => g.activeInHierarchy && At(g, parts)).Skip(n - 1).FirstOrDefault();
            if (go == null) return false;
            // SendMessage reaches every component on that one object that has an OnClick method;
            // parents and children are not told.
            go.SendMessage("OnClick");
            Engine.Step();
            return true;
        }

        public static void Key(KeyCode key, float seconds)
        {
            // Each change is followed by a Step so scripts see the key go down and up in separate
            // frames; with 0 seconds the key is held for a single step.
            Engine.Press(key);
            Engine.Step();
            Engine.Run(seconds);
            Engine.Release(key);
            Engine.Step();
        }

        static T FindActive<T>() where T : Component
        {
            // The first active object carrying a T, in SceneObjects order, or null when none has
            // one.
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static void Stick(float angle, float seconds)
        {
            // Only stick 0 of the first active TouchController is driven; the angle is passed on
            // unchanged.
            TouchStick stick = FindActive<TouchController>().GetStick(0);
            stick.Hold(angle);
            Engine.Step();
            Engine.Run(seconds);
            stick.Release();
            Engine.Step();
        }

        // A vertical drag of dy pixels over ten frames, then the release.
        public static void Swipe(float dy)
        {
            TouchZone zone = FindActive<TouchController>().GetZone(0);
            zone.Press();
            Engine.Step();
            for (int i = 0; i < 10; i++)
            {
                // Ten equal moves make up the drag, e.g. swipe 200 moves 20 pixels per step.
                zone.Drag(new Vector2(0, dy / 10));
                Engine.Step();
            }
            // The release gets six times the whole distance, e.g. 1200 for swipe 200; two steps
            // follow before control returns.
            zone.Release(new Vector2(0, dy * 6));
            Engine.Step();
            Engine.Step();
        }

        public static string Show(string path)
        {
            GameObject go = Find(path);
            if (go == null) return path + ": not found";
            var sb = new StringBuilder(path + ": " + (go.activeInHierarchy ? "active" : "inactive"));
            UILabel label = go.GetComponent<UILabel>();
            // Newlines are escaped so each object's report stays on one output line, which Program
            // prints as a single line.
            if (label != null) sb.Append(" label=\"" + label.text.Replace("\n", "\\n") + "\"");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null) sb.Append(" sprite=" + sprite.spriteName);
            TouchController touch = go.GetComponent<TouchController>();
            if (touch != null)
            {
                // Stick 0's base rect is printed with two decimals in invariant culture.
                Rect r = touch.GetStick(0).GetBaseDisplayRect(true);
                sb.Append(string.Format(Inv, " stick=(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", r.x, r.y, r.width, r.height));
            }
            sb.Append(" at " + go.transform.localPosition);
            return sb.ToString();
        }

        public static string Tree()
        {
            var sb = new StringBuilder();
            // Roots are parentless objects that are active themselves; GetComponentsInChildren
            // skips inactive objects by default, so the tree lists only active objects.
            foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeSelf))
                Tree(root.transform, 0, sb);
            return sb.ToString().TrimEnd();
        }

        static void Tree(Transform t, int depth, StringBuilder sb)
        {
            // Two spaces of indent per level of depth.
            sb.Append(new string(' ', depth * 2) + t.name);
            UILabel label = t.gameObject.GetComponent<UILabel>();
            if (label != null && label.text != "") sb.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            sb.AppendLine();
            // GetComponentsInChildren returns the whole subtree, so the parent check keeps direct
            // children only and the recursion handles deeper levels.
            foreach (var child in t.gameObject.GetComponentsInChildren<Transform>().Where(c => c.parent == t))
                Tree(child, depth + 1, sb);
        }
    }
}
