using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The extension methods the game calls. The collection X forms take a null collection as an
/// empty one.
/// </summary>
public static class ExtensionMethods
{
    public static void ForEachX<T>(this IEnumerable<T> items, Action<T> action)
    {
        if (items == null) return;
        foreach (var item in items) action(item);
    }

    public static void ForEachX<T>(this IEnumerable<T> items, Action<T, int> action)
    {
        if (items == null) return;
        var index = 0;
        foreach (var item in items) action(item, index++);
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items) action(item);
    }

    public static bool All<T>(this T[] items, Func<T, bool> predicate)
    {
        return Enumerable.All(items, predicate);
    }

    public static bool Any<T>(this IEnumerable<T> items, Predicate<T> predicate)
    {
        return Enumerable.Any(items, i => predicate(i));
    }

    public static T FirstOrDefaultX<T>(this IEnumerable<T> items, Func<T, bool> predicate = null)
    {
        return items == null ? default(T) : items.FirstOrDefault(predicate ?? (i => true));
    }

    public static bool ContainsX<T>(this IEnumerable<T> items, T item)
    {
        return items != null && items.Contains(item);
    }

    public static bool NotContains<T>(this IEnumerable<T> items, T item)
    {
        return !items.ContainsX(item);
    }

    public static bool IndexIsInRange(this ICollection items, int index)
    {
        return items != null && index >= 0 && index < items.Count;
    }

    public static int LastIndexOrZero(this ICollection items)
    {
        return Math.Max(0, items.Count - 1);
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    public static bool Any(this string s)
    {
        return !string.IsNullOrEmpty(s);
    }

    public static string Truncate(this string s, int maxLength)
    {
        return s.Length <= maxLength ? s : s.Substring(0, maxLength);
    }

    public static string RemoveAllWhitespaces(this string s)
    {
        return new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray());
    }

    /// <summary>
    /// Breaks the text into lines of at most maxLength characters, at spaces where it can.
    /// </summary>
    public static string WordWrap(this string s, int maxLength)
    {
        var lines = new List<string>();
        foreach (var paragraph in s.Split('\n'))
        {
            var line = string.Empty;
            foreach (var word in paragraph.Split(' '))
            {
                var w = word;
                if (line.Length > 0 && line.Length + 1 + w.Length > maxLength)
                {
                    lines.Add(line);
                    line = string.Empty;
                }
                for (; w.Length > maxLength; w = w.Substring(maxLength))
                {
                    lines.Add(w.Substring(0, maxLength));
                }
                line = line.Length > 0 ? line + " " + w : w;
            }
            lines.Add(line);
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Puts value in place of the tag {index}.
    /// </summary>
    public static string SetTag(this string s, int index, string value)
    {
        return s.Replace("{" + index + "}", value);
    }

    public static StringBuilder SetTag(this StringBuilder sb, int index, string value)
    {
        return sb.Replace("{" + index + "}", value);
    }

    /// <summary>
    /// Puts the colour, as rich-text hex (#RRGGBBAA), in place of the tag {index}: the text holds
    /// the colour tag around the words it colours.
    /// </summary>
    public static string SetTagColor(this string s, int index, Color color)
    {
        return s.SetTag(index, "#" + hex(color));
    }

    /// <summary>
    /// Wraps the text in rich-text colour tags, and bold ones with bold.
    /// </summary>
    public static string AddTags(this string s, Color color, bool bold = false)
    {
        s = "<color=#" + hex(color) + ">" + s + "</color>";
        return bold ? "<b>" + s + "</b>" : s;
    }

    static string hex(Color color)
    {
        Func<float, string> channelHex = f => Mathf.RoundToInt(Mathf.Clamp01(f) * 255).ToString("X2");
        return channelHex(color.r) + channelHex(color.g) + channelHex(color.b) + channelHex(color.a);
    }

    /// <summary>
    /// Reads text as XML of T (XmlSerializer); false and default(T) when it does not parse.
    /// </summary>
    public static bool TryDeserialize<T>(this string text, out T result)
    {
        result = default(T);
        if (text.IsNullOrEmpty()) return false;
        try
        {
            result = (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(text));
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    public static int RoundToInt(this float f)
    {
        return Mathf.RoundToInt(f);
    }

    public static int RoundToInt(this decimal d)
    {
        return (int)Math.Round(d);
    }

    public static float Abs(this float f)
    {
        return Mathf.Abs(f);
    }

    public static int ToInt(this bool b)
    {
        return b ? 1 : 0;
    }

    /// <summary>
    /// Positive is true, so -1 (undecided) reads false.
    /// </summary>
    public static bool ToBool(this int i)
    {
        return i > 0;
    }

    public static bool InRange(this float f, Range range)
    {
        return f >= range.min && f <= range.max;
    }

    public static bool InRange(this int i, int min, int max)
    {
        return i >= min && i <= max;
    }

    /// <summary>
    /// False for null and for a destroyed engine object.
    /// </summary>
    public static bool NotNull(this Object obj)
    {
        return obj != null;
    }

    public static bool IsNot<T>(this object obj)
    {
        return !(obj is T);
    }

    public static void Log(this Object obj, string message)
    {
        Debug.Log((obj != null ? obj.name : "null") + ": " + message, obj);
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Component c) where T : Component
    {
        return c.gameObject.GetOrAddComponent<T>();
    }

    /// <summary>
    /// The first component of the object that is a T (a class or an interface), or null.
    /// </summary>
    public static T ComponentOfType<T>(this Component c) where T : class
    {
        return c.GetComponents<Component>().OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// The T components of the object (includeSelf) and of its children: direct ones, or all
    /// descendants with recursive; inactive ones (and those under them) only with includeInactive.
    /// </summary>
    public static List<T> ComponentsInChildrenX<T>(this Component c, bool includeInactive = false, bool recursive = true, bool includeSelf = true) where T : Component
    {
        var result = new List<T>();
        if (includeSelf) result.AddRange(c.GetComponents<T>());
        foreach (var child in c.transform.Childs(includeInactive, recursive)) result.AddRange(child.GetComponents<T>());
        return result;
    }

    public static T ComponentInChildrenX<T>(this Component c) where T : Component
    {
        return c.ComponentsInChildrenX<T>(true).FirstOrDefault();
    }

    public static List<T> GetComponentsInDirectChilds<T>(this Component c) where T : Component
    {
        return c.ComponentsInChildrenX<T>(false, false, false);
    }

    /// <summary>
    /// The children in order (with recursive, each followed by its own), inactive ones included
    /// with includeInactive.
    /// </summary>
    public static List<Transform> Childs(this Transform t, bool includeInactive = true, bool recursive = false)
    {
        var result = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            if (!includeInactive && !child.gameObject.activeSelf) continue;
            result.Add(child);
            if (recursive) result.AddRange(child.Childs(includeInactive, true));
        }
        return result;
    }

    /// <summary>
    /// The first descendant named so, or null.
    /// </summary>
    public static Transform GetChild(this Transform t, string name)
    {
        return t.Childs(true, true).FirstOrDefault(c => c.name == name);
    }

    /// <summary>
    /// Takes the world position and rotation of from.
    /// </summary>
    public static void CopyFrom(this Transform t, Transform from)
    {
        t.position = from.position;
        t.rotation = from.rotation;
    }

    public static string LogHierarchy(this Transform t)
    {
        return t.parent == null ? t.name : t.parent.LogHierarchy() + "/" + t.name;
    }

    public static string LogSceneAndHierarchy(this Transform t)
    {
        return "scene " + Utils.LoadedSceneName() + ": " + t.LogHierarchy();
    }

    public static void PlaceAtScreenPos(this Transform subject, Vector3 worldPos)
    {
        PlaceAtScreenPosEvent.PlaceAtScreenPos(subject, worldPos);
    }

    /// <summary>
    /// A copy of the object beside it, under the same parent with the same local placement.
    /// </summary>
    public static GameObject Duplicate(this GameObject go)
    {
        var copy = Object.Instantiate(go);
        var t = copy.transform;
        t.SetParent(go.transform.parent, false);
        t.localPosition = go.transform.localPosition;
        t.localRotation = go.transform.localRotation;
        t.localScale = go.transform.localScale;
        copy.name = go.name;
        return copy;
    }

    /// <summary>
    /// The camera's ray through the screen point of worldPoint.
    /// </summary>
    public static Ray WorldPointToRay(this Camera cam, Vector3 worldPoint)
    {
        return cam.ScreenPointToRay(cam.WorldToScreenPoint(worldPoint));
    }

    public static void CopyFromCanvas(this Canvas canvas, Canvas from)
    {
        canvas.renderMode = from.renderMode;
        canvas.worldCamera = from.worldCamera;
        canvas.planeDistance = from.planeDistance;
        canvas.sortingOrder = from.sortingOrder;
    }

    /// <summary>
    /// Shows and enables the group, or hides it and lets touches through.
    /// </summary>
    public static void SetEnabledX(this CanvasGroup group, bool enabled)
    {
        group.alpha = enabled ? 1 : 0;
        group.interactable = enabled;
        group.blocksRaycasts = enabled;
    }

    public static void AddListenerX(this Toggle toggle, Action<bool> action)
    {
        toggle.onValueChanged.AddListener(isOn => action(isOn));
    }

    /// <summary>
    /// Rebuilds the label at once (off and on again).
    /// </summary>
    public static void ForceUiRecalc(this Text text)
    {
        text.enabled = false;
        text.enabled = true;
    }

    public static void SetDirty(this Graphic graphic)
    {
        graphic.SetAllDirty();
    }

    /// <summary>
    /// Simulates seconds of the system at once and plays on from there.
    /// </summary>
    public static void FastForward(this ParticleSystem ps, float seconds)
    {
        ps.Simulate(seconds, true, false);
        ps.Play();
    }

    /// <summary>
    /// Frames until the state the animator moves to has played through once.
    /// </summary>
    public static IEnumerable WaitForAnimation(this Animator animator)
    {
        yield return null;
        while (animator != null && (animator.IsInTransition(0) || animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1))
        {
            yield return null;
        }
    }
}
