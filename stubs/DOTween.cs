// Stand-in for DOTween (DG.Tweening): DOLocalMove only, stepped once a frame by the Unity stand-in's Engine.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            float elapsed = 0;
            Engine.tweens.Add(() =>
            {
                if (!target)
                {
                    return false;
                }
                elapsed += Time.deltaTime;
                target.localPosition = start + (endValue - start) * MathF.Min(1, elapsed / duration);
                return elapsed < duration;
            });
        }
    }
}
