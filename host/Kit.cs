// Small helpers that keep the scene builders short: make objects, prefabs and UI children the way a
// Unity scene file would hold them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Make(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        go.SetActive(active);
        return go;
    }

    public static T Make<T>(string name, Transform parent = null, string tag = null, bool active = true) where T : Component
    {
        var go = Make(name, parent, tag, active);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A text child, as a UI label or a button's "Text" child.
    /// </summary>
    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button ButtonWithText(string name, Transform parent, bool active = true)
    {
        var button = Make<Button>(name, parent, null, active);
        button.gameObject.AddComponent<Image>();
        Label("Text", button.transform);
        return button;
    }

    /// <summary>
    /// Fills each public field of the component that is still empty and of a plain UI type (Text,
    /// Image, Button, GameObject, Transform) with a child named after the field; a GameObject field
    /// named as an image gets an Image.
    /// </summary>
    public static void Fill(Component component, Transform parent = null)
    {
        parent = parent ?? component.transform;
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var value = field.GetValue(component) as UnityEngine.Object;
            if (value != null) continue;
            if (field.FieldType == typeof(Text)) field.SetValue(component, Label(field.Name, parent));
            else if (field.FieldType == typeof(Image)) field.SetValue(component, Make<Image>(field.Name, parent));
            else if (field.FieldType == typeof(Button)) field.SetValue(component, ButtonWithText(field.Name, parent));
            else if (field.FieldType == typeof(GameObject) && (field.Name.ToLower().Contains("image") || field.Name.StartsWith("img"))) field.SetValue(component, Make<Image>(field.Name, parent).gameObject);
            else if (field.FieldType == typeof(GameObject)) field.SetValue(component, Make(field.Name, parent));
            else if (field.FieldType == typeof(Transform)) field.SetValue(component, Make(field.Name, parent).transform);
        }
    }

    /// <summary>
    /// A panel object holding a component of type T, closed until shown, its fields filled.
    /// </summary>
    public static T Panel<T>(string name, Transform parent, bool active = false) where T : Component
    {
        var panel = Make<T>(name, parent);
        Fill(panel);
        panel.gameObject.SetActive(active);
        return panel;
    }

    public static AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    public static GameObject Camera(string name = "Main Camera")
    {
        var go = Make(name, null, "MainCamera");
        go.AddComponent<Camera>();
        return go;
    }
}
