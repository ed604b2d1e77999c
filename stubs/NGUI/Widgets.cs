// Stand-in for NGUI's widgets (labels, sprites, buttons, grids, scroll views, bars and click listeners),
// written from the game's calls. Nothing is drawn: a widget keeps its text, sprite name and colour.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }
    public Vector2 localSize { get { return new Vector2(width, height); } }
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public bool applyGradient = true;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIButton : MonoBehaviour
{
    // The Inspector's On Click list; a tap (the OnClick message) runs it.
    public List<EventDelegate> onClick = new List<EventDelegate>();
    string normal;

    // Shown by the sprite on the same object, as NGUI does.
    public string normalSprite
    {
        get { return normal; }
        set
        {
            normal = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
    public float cellHeight = 100;

    // Lays the children out in a column, as a one-column grid does.
    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        int i = 0;
        foreach (Transform child in transform.children)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * i++, 0);
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar horizontalScrollBar;
    // Pixels of content that one unit of Scroll moves, over the width that can scroll.
    public float scrollWheelFactor = 10;
    public float scrollableWidth = 480;

    public void ResetPosition()
    {
        if (horizontalScrollBar != null) horizontalScrollBar.value = 0;
    }

    public void Scroll(float delta)
    {
        if (horizontalScrollBar != null)
            horizontalScrollBar.value = Mathf.Clamp01(horizontalScrollBar.value + delta * scrollWheelFactor / scrollableWidth);
    }
}

public class UIProgressBar : UIWidget
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float current = 1;

    public float value
    {
        get { return current; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == current) return;
            current = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIScrollBar : UIProgressBar { }

public class UISlider : UIProgressBar { }

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.callback?.Invoke();
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

public static class NGUITools
{
    // Instantiates the prefab under the parent, keeping its local layout and name.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
