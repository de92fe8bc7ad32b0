// Stand-in for iTween, not the package: moves, fades and colour changes that run on the engine
// stand-in's frame loop while their object is active, and at the end send oncomplete to
// oncompletetarget.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween
{
    private static readonly List<iTween> running = new List<iTween>();

    private readonly GameObject target;
    private readonly string kind;
    private readonly Hashtable args;
    private readonly Action<float> apply;
    private float elapsed;

    static iTween()
    {
        Player.Tweens += deltaTime =>
        {
            foreach (var tween in running.ToList().Where(t => t.target.activeInHierarchy && t.Step(deltaTime)))
            {
                running.Remove(tween);
                tween.Completed();
            }
        };
    }

    private iTween(GameObject target, string kind, Hashtable args, Action<float> apply)
    {
        this.target = target;
        this.kind = kind;
        this.args = args;
        this.apply = apply;
        // A new tween of a kind stops the one of that kind that runs on the object.
        running.RemoveAll(t => t.target == target && t.kind == kind);
        running.Add(this);
    }

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (var i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>
    /// Moves in local space, as every caller asks with islocal.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var transform = target.transform;
        var from = transform.localPosition;
        var to = (Vector3)args["position"];
        new iTween(target, "move", args, t => transform.localPosition = Vector3.Lerp(from, to, t));
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        var alpha = Convert.ToSingle(args["alpha"]);
        ColorTween(target, "color", args, from => new Color(from.r, from.g, from.b, alpha));
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        var color = (Color)args["color"];
        ColorTween(target, "color", args, _ => color);
    }

    /// <summary>
    /// Tints the object's own graphics, and its children's too when includechildren is not false.
    /// </summary>
    private static void ColorTween(GameObject target, string kind, Hashtable args, Func<Color, Color> goal)
    {
        var graphics = args["includechildren"] is false
            ? target.GetComponent<Graphic>() is Graphic own ? new[] { own } : new Graphic[0]
            : target.transform.GetComponentsInChildren<Graphic>();
        var from = graphics.Select(g => g.color).ToArray();
        new iTween(target, kind, args, t =>
        {
            for (var i = 0; i < graphics.Length; i++)
            {
                graphics[i].color = Color.Lerp(from[i], goal(from[i]), t);
            }
        });
    }

    private bool Step(float deltaTime)
    {
        elapsed += deltaTime;
        var time = Convert.ToSingle(args["time"] ?? 1f);
        var t = time <= 0 ? 1f : Math.Min(elapsed / time, 1f);
        apply(t);
        return t >= 1f;
    }

    private void Completed()
    {
        if (args["oncomplete"] is string message)
        {
            ((args["oncompletetarget"] as GameObject) ?? target).SendMessage(message);
        }
    }
}
