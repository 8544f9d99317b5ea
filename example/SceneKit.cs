using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a scene file holds, in code: objects placed in the world or on a canvas, and serialized
/// fields set as an inspector would set them.
/// </summary>
public static class SceneKit
{
    /// <summary>
    /// Sets a serialized field, private or inherited, or the field behind a [field: SerializeField]
    /// property.
    /// </summary>
    public static T Set<T>(this T target, string field, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            FieldInfo info = type.GetField(field, flags) ?? type.GetField($"<{field}>k__BackingField", flags);
            if (info == null) continue;
            info.SetValue(target, value);
            return target;
        }
        throw new ArgumentException($"{target.GetType().Name} has no field {field}");
    }

    /// <summary>
    /// A world object at (x, y); a size gives it a BoxCollider of that size.
    /// </summary>
    public static GameObject World(string name, Transform parent, float x, float y, float width = 0f, float height = 0f, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (width > 0f) go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
        return go;
    }

    /// <summary>
    /// A UI object centred at (x, y) pixels from its parent.
    /// </summary>
    public static GameObject Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0f);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    public static GameObject Canvas(string name) => Ui(name, null, 0f, 0f, 0f, 0f, typeof(RectTransform));

    public static TextMeshProUGUI Label(string name, Transform parent, float x, float y, string text = "")
    {
        var label = Ui(name, parent, x, y, 300f, 40f, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, Transform parent, float x, float y, float width, float height, Color color)
    {
        var image = Ui(name, parent, x, y, width, height, typeof(RectTransform)).AddComponent<Image>();
        image.color = color;
        return image;
    }

    public static Button Button(string name, Transform parent, float x, float y, string caption, UnityAction onClick = null)
    {
        GameObject go = Ui(name, parent, x, y, 240f, 60f, typeof(RectTransform), typeof(Image), typeof(Button));
        Label(name + "Text", go.transform, 0f, 0f, caption);
        Button button = go.GetComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// A child with an Animator and a SpriteRenderer, as each fighter's and hero's visual has.
    /// </summary>
    public static GameObject Visual(string name, Transform parent) =>
        World(name, parent, 0f, 0f, 0f, 0f, typeof(Animator), typeof(SpriteRenderer));
}
