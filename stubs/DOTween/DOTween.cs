// Stand-in for DOTween (DG.Tweening), not the real library: two tweens that leave the scale unchanged, as a finished one does.
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal Tween()
        {
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return new Tweener();
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return new Tweener();
        }
    }
}
