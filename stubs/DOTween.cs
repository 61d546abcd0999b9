// Stand-in for DOTween: DOVirtual.Float tweens a value over the stand-in engine's game time.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening;

public class Tween
{
    internal Action onComplete;
    internal bool killed;
    public Tween OnComplete(Action action) { onComplete = action; return this; }
    /// <summary>
    /// Unlike DOTween's Kill(complete), this Kill takes no argument and never jumps to the end
    /// value.
    /// </summary>
    public void Kill() => killed = true;
}

public static class DOVirtual
{
    public static Tween Float(float from, float to, float duration, Action<float> onVirtualUpdate)
    {
        Tween tween = new();
        Engine.Run(Play(tween, from, to, duration, onVirtualUpdate));
        return tween;
    }

    static IEnumerator Play(Tween tween, float from, float to, float duration, Action<float> onVirtualUpdate)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            onVirtualUpdate(from + (to - from) * t / duration);
            yield return null;
            if (tween.killed) yield break;
        }
        onVirtualUpdate(to);
        tween.onComplete?.Invoke();
    }
}
