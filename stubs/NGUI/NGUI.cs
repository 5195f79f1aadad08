// Stand-in for the NGUI interface kit, not NGUI itself: widgets, popup list, event delegates,
// localization and property references, with only the members that the game's scripts call.
// Nothing is drawn; each widget keeps the values that the scripts set.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string mSelectedItem;

    /// <summary>A new value runs onChange.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    public void Clear()
    {
        items.Clear();
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var del in list.ToArray())
        {
            del.callback();
        }
    }
}

public static class Localization
{
    public static string[] knownLanguages;
    private static string mLanguage;

    /// <summary>A new language is sent as OnLocalize to every active object.</summary>
    public static string language
    {
        get { return mLanguage; }
        set
        {
            if (mLanguage == value)
            {
                return;
            }
            mLanguage = value;
            foreach (var go in GameObject.all.Where(g => g.activeInHierarchy).ToArray())
            {
                go.SendMessage("OnLocalize");
            }
        }
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Object.Instantiate(prefab, parent.transform);
    }
}

/// <summary>A field or property, by name, of a component.</summary>
[System.Serializable]
public class PropertyReference
{
    public Component target;
    public string name;

    public PropertyReference(Component target, string name)
    {
        this.target = target;
        this.name = name;
    }

    public object Get()
    {
        var field = target.GetType().GetField(name);
        return field != null ? field.GetValue(target) : target.GetType().GetProperty(name).GetValue(target);
    }

    public bool Set(object value)
    {
        var field = target.GetType().GetField(name);
        if (field != null)
        {
            field.SetValue(target, value);
            return true;
        }
        PropertyInfo property = target.GetType().GetProperty(name);
        if (property == null || !property.CanWrite)
        {
            return false;
        }
        property.SetValue(target, value);
        return true;
    }
}
