// Stands in for the iTween tweening plug-in, written from the game's calls: MoveTo, MoveBy, RotateBy, Stop, Hash
// and LoopType, with the hashtable keys the game passes ("position", "x"/"y"/"z", "time", "speed", "delay",
// "easetype", "looptype", "islocal", "oncomplete", "oncompletetarget"; keys in any case). A tween is a component
// on the moved object that begins (at its start) on its first frame, then steps each frame by the scaled
// Time.deltaTime; every ease is linear. A new tween replaces the object's running tween of the same kind (move
// or rotate). RotateBy amounts are whole turns.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    bool rotate, by, isLocal, begun, back, stopped;
    Vector3 amount, axes, from, to;
    float time, speed, delay, elapsed;
    LoopType loopType;
    string onComplete;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false, false);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, false, true);
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, true, true);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Halt();
    }

    static void Launch(GameObject target, Hashtable args, bool rotate, bool by)
    {
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.rotate == rotate)
                old.Halt();

        iTween tween = target.AddComponent<iTween>();
        tween.rotate = rotate;
        tween.by = by;
        if (args.ContainsKey("position"))
        {
            tween.amount = (Vector3)args["position"];
            tween.axes = Vector3.one;
        }
        else
        {
            tween.amount = new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
            tween.axes = new Vector3(args.ContainsKey("x") ? 1f : 0f, args.ContainsKey("y") ? 1f : 0f, args.ContainsKey("z") ? 1f : 0f);
        }
        tween.time = Number(args, "time", 1f);
        tween.speed = Number(args, "speed", 0f);
        tween.delay = Number(args, "delay", 0f);
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        object loop = args["looptype"];
        tween.loopType = loop == null ? LoopType.none : loop is LoopType ? (LoopType)loop : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject;
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    void Halt()
    {
        stopped = true;
        Destroy(this);
    }

    Vector3 Current
    {
        get { return rotate ? transform.localEulerAngles : isLocal ? transform.localPosition : transform.position; }
        set
        {
            if (rotate) transform.localEulerAngles = value;
            else if (isLocal) transform.localPosition = value;
            else transform.position = value;
        }
    }

    void Update()
    {
        if (stopped)
            return;
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!begun)
        {
            begun = true;
            from = Current;
            if (by)
                to = from + (rotate ? amount * 360f : amount);
            else
                to = new Vector3(axes.x > 0f ? amount.x : from.x, axes.y > 0f ? amount.y : from.y, axes.z > 0f ? amount.z : from.z);
            if (speed > 0f)
                time = Vector3.Distance(from, to) / speed;
            return;
        }

        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Current = Vector3.Lerp(from, to, back ? 1f - t : t);
        if (t < 1f)
            return;

        elapsed = 0f;
        if (loopType == LoopType.pingPong)
            back = !back;
        else if (loopType == LoopType.none)
        {
            Halt();
            if (onComplete != null && onCompleteTarget != null)
                onCompleteTarget.SendMessage(onComplete);
        }
    }
}
