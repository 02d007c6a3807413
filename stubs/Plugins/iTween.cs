// Stand-in for the third-party iTween tween library, written from its callers in this project: only
// the calls and Hash keys they use. A tween is a component on its target that runs itself over game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> live = new List<iTween>();
    const float Slack = 1e-5f; // game time summed frame by frame drifts below the exact end

    /// <summary>The call that made it: "MoveTo", "LookTo", "ValueTo"…</summary>
    public string type;
    Hashtable args;
    float time, delay, elapsed;
    bool begun, stopped, local;
    object from, to;
    Quaternion fromRotation;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "MoveTo", args);
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, "MoveFrom", args);
    public static void LookTo(GameObject target, Hashtable args) => Launch(target, "LookTo", args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "RotateTo", args);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "ValueTo", args);
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, "FadeTo", args);
    public static void AudioTo(GameObject target, Hashtable args) => Launch(target, "AudioTo", args);

    /// <summary>Live tweens in the scene.</summary>
    public static int Count() => Live().Count;
    public static void Stop() => Live().ForEach(t => t.Halt());
    /// <summary>Stops the tweens whose type starts with <paramref name="type"/> ("MoveTo", "look"…).</summary>
    public static void Stop(string type) => Live().Where(t => t.Is(type)).ToList().ForEach(t => t.Halt());
    public static void Stop(GameObject target) => Live().Where(t => t.gameObject == target).ToList().ForEach(t => t.Halt());
    public static void Stop(GameObject target, string type) => Live().Where(t => t.gameObject == target && t.Is(type)).ToList().ForEach(t => t.Halt());

    static List<iTween> Live() { live.RemoveAll(t => !t); return live.ToList(); }
    bool Is(string name) => type.StartsWith(name, StringComparison.OrdinalIgnoreCase);
    void Halt() { stopped = true; live.Remove(this); Destroy(this); }

    static void Launch(GameObject target, string type, Hashtable args)
    {
        // A new tween of a type replaces the one of that type still running on the object.
        if (type != "ValueTo") Stop(target, type);
        var t = target.AddComponent<iTween>();
        t.type = type; t.args = args;
        t.time = Number("time", 1); t.delay = Number("delay", 0);
        t.local = args["islocal"] is bool b && b;
        live.Add(t);
        Debug.Log("(host) iTween " + type + " on " + target.name + " for " + t.time + " s");
        if (t.delay <= 0) t.Begin();
        float Number(string key, float otherwise) => args[key] == null ? otherwise : Convert.ToSingle(args[key]);
    }

    /// <summary>Takes the start values when the delay is over.</summary>
    void Begin()
    {
        begun = true;
        fromRotation = transform.rotation;
        switch (type)
        {
            case "MoveTo": from = Position; to = Destination(); break;
            case "MoveFrom": to = Position; from = Destination(); Position = (Vector3)from; break;
            case "RotateTo": from = local ? transform.localRotation : transform.rotation; to = Quaternion.Euler((Vector3)args["rotation"]); break;
            case "ValueTo": from = args["from"]; to = args["to"]; break;
            case "FadeTo": from = Colour.a; to = Convert.ToSingle(args["alpha"]); break;
            case "AudioTo": from = gameObject.audio.volume; to = Convert.ToSingle(args["volume"]); break;
        }
    }

    Vector3 Position
    {
        get => local ? transform.localPosition : transform.position;
        set { if (local) transform.localPosition = value; else transform.position = value; }
    }

    Vector3 Destination()
    {
        if (args["position"] is Vector3 p) return p;
        Vector3 v = Position;
        if (args["x"] != null) v.x = Convert.ToSingle(args["x"]);
        if (args["y"] != null) v.y = Convert.ToSingle(args["y"]);
        if (args["z"] != null) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    Color Colour
    {
        get => renderer ? renderer.material.color : guiTexture ? guiTexture.color : Color.white;
        set { if (renderer) renderer.material.color = value; else if (guiTexture) guiTexture.color = value; }
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay - Slack) return;
        if (!begun) Begin();
        float p = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
        if (p > 1 - Slack) p = 1;
        object value = Step(Ease(p));
        Send("onupdate", type == "ValueTo" ? value : null);
        if (p < 1 || stopped) return;
        Halt();
        Send("oncomplete", args["oncompleteparams"]);
    }

    float Ease(float p) => (args["easetype"] as string) switch
    {
        "easeOutSine" => Mathf.Sin(p * Mathf.PI / 2),
        "easeInOutSine" => (1 - Mathf.Cos(p * Mathf.PI)) / 2,
        _ => p, // "linear", and no easetype given
    };

    /// <summary>Sets the target to eased progress <paramref name="e"/>; for ValueTo, returns the value.</summary>
    object Step(float e)
    {
        switch (type)
        {
            case "MoveTo": case "MoveFrom": Position = Vector3.Lerp((Vector3)from, (Vector3)to, e); break;
            case "RotateTo":
                var q = Quaternion.Slerp((Quaternion)from, (Quaternion)to, e);
                if (local) transform.localRotation = q; else transform.rotation = q;
                break;
            case "FadeTo": var c = Colour; c.a = Mathf.Lerp((float)from, (float)to, e); Colour = c; break;
            case "AudioTo": gameObject.audio.volume = Mathf.Lerp((float)from, (float)to, e); break;
            case "ValueTo": return Lerp(from, to, e);
        }
        if (args["looktarget"] is Vector3 look) transform.rotation = Quaternion.Slerp(fromRotation, Facing(look), e);
        return null;
    }

    /// <summary>The world rotation that faces the point, turning only about <c>axis</c> when one is given.</summary>
    Quaternion Facing(Vector3 point)
    {
        Vector3 e = Quaternion.LookRotation(point - transform.position).eulerAngles, s = fromRotation.eulerAngles;
        if (args["axis"] is string a) e = new Vector3(a == "x" ? e.x : s.x, a == "y" ? e.y : s.y, a == "z" ? e.z : s.z);
        return Quaternion.Euler(e);
    }

    static object Lerp(object a, object b, float e) => (a, b) switch
    {
        (Color x, Color y) => Color.Lerp(x, y, e),
        (Vector3 x, Vector3 y) => Vector3.Lerp(x, y, e),
        (Rect x, Rect y) => new Rect(Mathf.Lerp(x.x, y.x, e), Mathf.Lerp(x.y, y.y, e), Mathf.Lerp(x.width, y.width, e), Mathf.Lerp(x.height, y.height, e)),
        _ => Mathf.Lerp(Convert.ToSingle(a), Convert.ToSingle(b), e),
    };

    /// <summary>Sends the callback named by <c>key</c> to <c>key + "target"</c> (default: this object).</summary>
    void Send(string key, object value)
    {
        if (args[key] is string method && method != "")
            ((args[key + "target"] as GameObject) ?? gameObject).SendMessage(method, value);
    }
}
