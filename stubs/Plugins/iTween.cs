// Stand-in for the iTween animation plugin: MoveTo, ScaleTo, ColorTo and ShakePosition run as a
// component on the target, advance each frame and reach their target after "time" seconds
// (linear; keys x, y, z, position, scale, a, islocal, ignoretimescale, includechildren).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    string kind;
    Hashtable args;
    float duration, elapsed;
    bool isLocal, ignoreTimeScale, started;
    Vector3 fromVector, toVector, shakeAmount;
    Color fromColor, toColor;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        if (!args.ContainsKey("includechildren") || (bool)args["includechildren"])
            foreach (Transform child in target.transform) ColorTo(child.gameObject, args);
        Launch(target, "color", args);
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        ColorTo(target, Hash("r", color.r, "g", color.g, "b", color.b, "a", color.a, "time", time));
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        iTween tween = Launch(target, "shake", Hash("time", time));
        tween.shakeAmount = amount;
    }

    /// <summary>A new tween of a kind replaces the one of that kind already running on the target.</summary>
    static iTween Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.kind == kind) { running.enabled = false; Destroy(running); }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only the keys read in this class are used. Others such as delay, easetype and oncomplete
        // are ignored here, while iTween honours them.
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        return tween;
    }

    float Get(string key, float current) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current; }

    Vector3 Target(Vector3 current)
    {
        // A Transform passed as "position" throws an InvalidCastException here, while iTween
        // accepts a Transform or a Vector3.
        if (args.ContainsKey("position")) return (Vector3)args["position"];
        if (args.ContainsKey("scale")) return (Vector3)args["scale"];
        return new Vector3(Get("x", current.x), Get("y", current.y), Get("z", current.z));
    }

    Vector3 Position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set { if (isLocal) transform.localPosition = value; else transform.position = value; }
    }

    /// <summary>
    /// Only a Renderer's material is tinted here, while iTween's ColorTo also colours GUIText,
    /// GUITexture and Light components.
    /// </summary>
    Material ColorMaterial { get { Renderer r = GetComponent<Renderer>(); return r == null ? null : r.material; } }

    void Begin()
    {
        started = true;
        if (kind == "move" || kind == "shake") fromVector = toVector = Position;
        if (kind == "move") toVector = Target(fromVector);
        if (kind == "scale") { fromVector = transform.localScale; toVector = Target(fromVector); }
        if (kind == "color" && ColorMaterial != null)
        {
            fromColor = ColorMaterial.color;
            toColor = new Color(Get("r", fromColor.r), Get("g", fromColor.g), Get("b", fromColor.b), Get("a", fromColor.a));
        }
    }

    void Update()
    {
        if (!started) Begin();
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        if (kind == "move") Position = Vector3.Lerp(fromVector, toVector, t);
        if (kind == "scale") transform.localScale = Vector3.Lerp(fromVector, toVector, t);
        if (kind == "color" && ColorMaterial != null) ColorMaterial.color = Color.Lerp(fromColor, toColor, t);
        if (kind == "shake")
            Position = t < 1 ? fromVector + Vector3.Scale(shakeAmount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) : fromVector;
        if (t >= 1) Destroy(this);
    }
}
