// Stand-in for the DOTween library: DORotate turns a transform to the angles over the duration on
// the engine's clock.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion from = target.rotation;
            Quaternion to = Quaternion.Euler(endValue);
            float elapsed = 0;
            Host.EachFrame(() =>
            {
                if (!target)
                {
                    return false;
                }

                elapsed += Time.deltaTime;
                target.rotation = Quaternion.Lerp(from, to, elapsed / duration);
                return elapsed < duration;
            });
        }
    }
}
