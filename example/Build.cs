// The example's scene-building helpers: blank placeholder art and plain objects, as a Unity scene would hold them.
using UnityEngine;

public static class Build
{
    // A new object under parent (a root when parent is null). Build a root inactive, fill in its children and
    // inspector values, then activate it, so that Awake sees them as Unity's scene loading would.
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    public static Material Mat(string name) => new Material(Shader.Find("Diffuse")) { name = name };
}
