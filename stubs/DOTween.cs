// Stand-in for DOTween (DG.Tweening): the rotation tween the car calls, played on the host's frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast }

    public static class ShortcutExtensions
    {
        // Turns the transform from its rotation now to endValue over duration seconds, the short way.
        public static void DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var from = target.rotation;
            var to = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            float elapsed = 0;
            Host.tickers.Add(seconds =>
            {
                elapsed += seconds;
                target.rotation = Quaternion.Slerp(from, to, Math.Min(1, elapsed / duration));
                return elapsed < duration;
            });
        }
    }
}
