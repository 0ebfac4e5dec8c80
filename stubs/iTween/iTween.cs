// Stands in for the iTween plug-in: MoveTo, RotateTo and Stop, each tween a component advanced in Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuad, easeOutExpo }

    const string Move = "move", Rotate = "rotate";

    Hashtable m_Args;
    bool m_Over;
    string type;
    bool isLocal;
    float duration, elapsed;
    EaseType easeType = EaseType.easeOutExpo;     // iTween's own default
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return table;
        }
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Move); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Rotate); }

    // Ends every tween on the object where it stands: no final value, no oncomplete.
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) t.Kill();
    }

    static void Launch(GameObject target, Hashtable args, string kind)
    {
        if (target == null) { Debug.LogError("iTween Error: target is null"); return; }
        args = args ?? new Hashtable();
        foreach (var old in target.GetComponents<iTween>()) if (old.type == kind) old.Kill();
        var tween = target.AddComponent<iTween>();
        tween.Setup(kind, args);
    }

    void Kill()
    {
        m_Over = true;
        Destroy(this);
    }

    void Setup(string kind, Hashtable args)
    {
        type = kind;
        m_Args = args;
        isLocal = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
        bool move = kind == Move;
        var start = Current();
        var end = start;
        var whole = args[move ? "position" : "rotation"];
        if (whole is Transform tr) end = move ? tr.position : tr.eulerAngles;
        else if (whole is Vector3 v) end = v;
        else if (whole is Quaternion q) end = q.eulerAngles;
        if (args.Contains("x")) end.x = Number(args["x"]);
        if (args.Contains("y")) end.y = Number(args["y"]);
        if (args.Contains("z")) end.z = Number(args["z"]);
        from = start;
        to = end;

        // The delay argument that iTween supports is not read here, so every tween starts at once.
        float speed = args.Contains("speed") ? Number(args["speed"]) : 0f;
        if (speed > 0f) duration = (move ? (end - start).magnitude : AngleDelta(start, end).magnitude) / speed;
        else duration = args.Contains("time") ? Mathf.Max(0f, Number(args["time"])) : 1f;

        // An easetype given as a string, which iTween also accepts, is ignored here, and only two
        // of iTween's ease curves exist.
        if (args["easetype"] is EaseType e) easeType = e;
    }

    static float Number(object value) { return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); }

    static Vector3 AngleDelta(Vector3 a, Vector3 b)
    {
        return new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
    }

    Vector3 Current()
    {
        var t = transform;
        if (type == Move) return isLocal ? t.localPosition : t.position;
        return isLocal ? t.localEulerAngles : t.eulerAngles;
    }

    void Set(Vector3 value)
    {
        var t = transform;
        if (type == Move) { if (isLocal) t.localPosition = value; else t.position = value; }
        else if (isLocal) t.localEulerAngles = value;
        else t.eulerAngles = value;
    }

    void Update()
    {
        if (m_Over) return;
        elapsed += Time.deltaTime;
        if (elapsed >= duration) { Finish(); return; }
        float k = Ease(easeType, elapsed / duration);
        Set(type == Move ? from + (to - from) * k : from + AngleDelta(from, to) * k);
    }

    void Finish()
    {
        m_Over = true;
        Set(to);
        Destroy(this);
        var method = m_Args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method)) return;
        var receiver = m_Args.Contains("oncompletetarget") ? m_Args["oncompletetarget"] as GameObject : gameObject;
        if (receiver) receiver.SendMessage(method, m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType ease, float t)
    {
        t = Mathf.Clamp01(t);
        if (ease == EaseType.easeOutQuad) return 1f - (1f - t) * (1f - t);
        return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
    }
}
