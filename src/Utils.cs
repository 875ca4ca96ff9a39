using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Utils
{
    /// <summary>
    /// The platform the build targets; at run time, the one it runs on.
    /// </summary>
    public static RuntimePlatform TargetPlatform
    {
        get { return Application.platform; }
    }

    public static string LoadedSceneName()
    {
        return Application.loadedLevelName;
    }

    /// <summary>
    /// An instance of the prefab at Resources/name, kept over scene loads with dontDestroyOnLoad.
    /// </summary>
    public static GameObject InstantiatePrefab(string name, bool dontDestroyOnLoad)
    {
        var prefab = Resources.Load<GameObject>(name);
        if (prefab == null)
        {
            Debug.LogError("no prefab " + name + " in Resources");
            return null;
        }
        var go = Object.Instantiate(prefab);
        go.name = prefab.name;
        if (dontDestroyOnLoad)
        {
            Object.DontDestroyOnLoad(go);
        }
        return go;
    }

    public static T[] GetValuesFromEnum<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    public static bool TryParseVersion(string text, out Version version)
    {
        return Version.TryParse(text, out version);
    }

    public static string ToUrlString(string url)
    {
        return url.Replace(" ", "%20");
    }

    /// <summary>
    /// The nearest hit along ray that ignore does not reject.
    /// </summary>
    public static bool RaycastIgnoring(Func<RaycastHit, bool> ignore, Ray ray, out RaycastHit hit, float distance, int layerMask)
    {
        var hits = Physics.RaycastAll(ray, distance, layerMask).Where(h => !ignore(h)).OrderBy(h => h.distance).ToList();
        hit = hits.FirstOrDefault();
        return hits.Count > 0;
    }

    /// <summary>
    /// Of the two, the one nearer zero.
    /// </summary>
    public static float AbsMin(float a, float b)
    {
        return Mathf.Abs(a) <= Mathf.Abs(b) ? a : b;
    }

    /// <summary>
    /// Grows list with active copies of template under parent, or destroys its last items, until
    /// it holds count items.
    /// </summary>
    public static void ResizeGoList<T>(List<T> list, int count, T template, Transform parent) where T : Component
    {
        while (list.Count < count)
        {
            var item = Object.Instantiate(template);
            item.transform.SetParent(parent, false);
            item.gameObject.SetActive(true);
            list.Add(item);
        }
        while (list.Count > count)
        {
            Object.Destroy(list[list.Count - 1].gameObject);
            list.RemoveAt(list.Count - 1);
        }
    }

    /// <summary>
    /// Compares names with their digit runs taken as numbers ("p2" before "p10").
    /// </summary>
    public static int AlphanumericCompare(string a, string b)
    {
        int i = 0, j = 0;
        while (i < a.Length && j < b.Length)
        {
            if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
            {
                int si = i, sj = j;
                while (i < a.Length && char.IsDigit(a[i])) i++;
                while (j < b.Length && char.IsDigit(b[j])) j++;
                var na = a.Substring(si, i - si).TrimStart('0');
                var nb = b.Substring(sj, j - sj).TrimStart('0');
                var c = na.Length != nb.Length ? na.Length.CompareTo(nb.Length) : string.CompareOrdinal(na, nb);
                if (c != 0) return c;
            }
            else
            {
                if (a[i] != b[j]) return a[i].CompareTo(b[j]);
                i++;
                j++;
            }
        }
        return (a.Length - i).CompareTo(b.Length - j);
    }

    public static Vector2 ScreenResolutionFloat()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Marks an asset changed for the editor to save; nothing to do at run time.
    /// </summary>
    public static void SetDirty(Object obj)
    {
    }

    /// <summary>
    /// Answers true when a request to http://host ends without an error within timeout seconds.
    /// </summary>
    public static void CheckInternetConnection(string host, Action<bool> result, float timeout)
    {
        Task.SendWWWRequest(new WWW("http://" + host), www => result(true), error => result(false), true, timeout);
    }

    /// <summary>
    /// Lowercase hex of SHA-256 over the UTF-8 bytes of text (the game server's HASH header).
    /// </summary>
    public static string CalculateHash(string text)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    /// <summary>
    /// SHA-256 over data followed by salt.
    /// </summary>
    public static byte[] GenerateSaltedHashSha256(byte[] data, byte[] salt)
    {
        return SHA256.HashData(data.Concat(salt).ToArray());
    }

    public static string ByteArrayToStringUtf8(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    public static void AssignEmptyDelegateIfNull(ref Action action)
    {
        if (action == null)
        {
            action = () => { };
        }
    }

    /// <summary>
    /// A random point of the square [-1, 1] x [-1, 1].
    /// </summary>
    public static Vector2 RandomVector2()
    {
        return new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }

    public static T RandomElement<T>(IList<T> items)
    {
        return items[Random.Range(0, items.Count)];
    }

    static Vector3 pressPosition;

    /// <summary>
    /// True on the frame the left mouse button is released near where it was pressed (a tap, not
    /// a drag). Call it every frame, so it sees the press.
    /// </summary>
    public static bool DistinctTap()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
        }
        return Input.GetMouseButtonUp(0) && (Input.mousePosition - pressPosition).magnitude < Screen.height * 0.05f;
    }

    /// <summary>
    /// "Type { field: value; ... }" of the public instance fields.
    /// </summary>
    public static string AllFieldsToSting(this object obj)
    {
        if (obj == null)
        {
            return "null";
        }
        var fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + ": " + f.GetValue(obj));
        return obj.GetType().Name + " { " + string.Join("; ", fields) + " }";
    }
}
