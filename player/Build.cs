// Helpers for building scenes and prefabs in code: objects, NGUI widgets, the Inspector's click wiring.
using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Each builder returns what it creates, so calls nest: Button wraps Sprite, which wraps Go,
    /// and SceneBook chains them to build whole screens in one expression.
    /// </summary>
    public static class Build
    {
        // A new object under the parent, at the parent's origin.
        public static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                // Assigning transform.parent keeps the object's world position, rotation and
                // scale, so the three local values are reset afterwards; without the parent the
                // object stays at the scene root with its defaults.
                go.transform.parent = parent.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
            }
            // The object is deactivated only after it has been parented, and only when asked, so
            // every builder that passes active through can create hidden panels.
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

        public static UILabel Label(GameObject parent, string name, string text = "")
        {
            UILabel label = Add<UILabel>(Go(name, parent));
            label.text = text;
            return label;
        }

        // A label that shows the text of a localisation key.
        public static SL_NGUILabel Localized(GameObject parent, string name, string key = "")
        {
            SL_NGUILabel sl = Add<SL_NGUILabel>(Label(parent, name).gameObject);
            sl.localizedKey = key;
            return sl;
        }

        public static UISprite Sprite(GameObject parent, string name, string sprite = "", bool active = true)
        {
            UISprite s = Add<UISprite>(Go(name, parent, active));
            s.spriteName = sprite;
            return s;
        }

        public static GameObject Button(GameObject parent, string name, bool active = true)
        {
            // The sprite name is the object's name, e.g. Button(gui, "Back") gives an object
            // "Back" showing the sprite "Back".
            GameObject go = Sprite(parent, name, name, active).gameObject;
            Add<UIButton>(go);
            return go;
        }

        // The Inspector's On Click entry of a button.
        public static void OnClick(GameObject button, Action action)
        {
            // An existing UIButton is reused, so a second OnClick on the same button adds a second
            // delegate to the one component; the lambda lets any Action, including a method group
            // such as helpMgr.Hide, become an EventDelegate.
            UIButton b = button.GetComponent<UIButton>() ?? Add<UIButton>(button);
            b.onClick.Add(new EventDelegate(() => action()));
        }

        // Tweens wait, disabled, until a script plays them.
        public static T Tween<T>(GameObject go) where T : UITweener
        {
            T t = Add<T>(go);
            t.enabled = false;
            return t;
        }

        public static T Find<T>(string path) where T : Component
        {
            GameObject go = GameObject.Find(path);
            // GameObject.Find only sees active objects, so an inactive object, or one without a T,
            // gives null.
            return go == null ? null : go.GetComponent<T>();
        }

        public static void Place(GameObject go, float x, float y, float z, float sx = 1, float sy = 1, float sz = 1)
        {
            // Values are local to the parent, and rotation is left as it is.
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localScale = new Vector3(sx, sy, sz);
        }
    }
}
