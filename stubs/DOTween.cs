// Stand-in for DOTween (DG.Tweening), which NuGet does not serve: the tweens src/ starts and
// kills, linear, advanced by the engine stand-in's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { Linear }

public enum LoopType { Yoyo }

public class Tweener
{
    internal static readonly List<Tweener> all = new List<Tweener>();
    internal readonly Transform target;
    readonly float from, to, duration;
    float elapsed;
    int loops = 1;

    internal Tweener(Transform target, float to, float duration)
    {
        this.target = target;
        from = target.localPosition.y;
        this.to = to;
        this.duration = duration;
        all.Add(this);
    }

    /// <summary>Linear is the only ease asked for, and the one every tween runs.</summary>
    public Tweener SetEase(Ease ease) => this;

    /// <summary>-1 loops forever; each Yoyo loop runs back the way the one before came.</summary>
    public Tweener SetLoops(int loops, LoopType loopType)
    {
        this.loops = loops;
        return this;
    }

    internal static void Step(float deltaTime)
    {
        foreach (var t in all.ToArray())
            t.Advance(deltaTime);
    }

    void Advance(float deltaTime)
    {
        elapsed += deltaTime;
        int loop = (int)(elapsed / duration);
        float part = elapsed / duration - loop;
        if (loops >= 0 && loop >= loops)
        {
            all.Remove(this);
            loop = loops - 1;
            part = 1;
        }
        if (loop % 2 == 1)
            part = 1 - part;
        var p = target.localPosition;
        p.y = from + (to - from) * part;
        target.localPosition = p;
    }
}

public static class ShortcutExtensions
{
    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => new Tweener(target, endValue, duration);

    /// <summary>Stops the tweens of this target where they stand.</summary>
    public static void DOKill(this Component target) => Tweener.all.RemoveAll(t => t.target == target);
}
