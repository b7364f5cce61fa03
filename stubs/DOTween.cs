// Stand-in for DOTween, written from the project's calls: tweens on Transform and SpriteRenderer
// that advance each frame, end exactly on their target and then call OnComplete.
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBack }

    public class Tweener
    {
        internal Object target;
        internal float duration;
        internal Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;
        /// <summary>
        /// With no SetEase a tween stays Linear here, while DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease;
        Action onStart, onComplete;

        public Tweener SetEase(Ease value)
        {
            ease = value;
            return this;
        }

        /// <summary>
        /// The flag is ignored: tweens always advance by Time.deltaTime, while in DOTween true
        /// makes a tween run on unscaled time.
        /// </summary>
        public Tweener SetUpdate(bool isIndependentUpdate) => this;

        public Tweener OnStart(Action action)
        {
            onStart = action;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Takes the start values on the first frame; false once done or when the target is gone.</summary>
        internal bool Tick()
        {
            if (!target) return false;
            if (apply == null)
            {
                apply = begin();
                onStart?.Invoke();
            }
            elapsed += Time.deltaTime;
            float t = Math.Min(1, elapsed / duration), u = t - 1;
            apply(t < 1 && ease == Ease.OutBack ? 1 + 2.70158f * u * u * u + 1.70158f * u * u : t);
            if (t < 1) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly List<Tweener> tweens = new();
        static Runner runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in tweens.ToList())
                    if (tweens.Contains(t) && !t.Tick()) tweens.Remove(t);
            }
        }

        static Tweener Tween(Object target, float duration, Func<Action<float>> begin)
        {
            if (!runner)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            var tween = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) =>
            Tween(t, duration, () => { var from = t.position; return k => t.position = Lerp(from, to, k); });

        public static Tweener DOMoveZ(this Transform t, float to, float duration) => Tween(t, duration, () =>
        {
            var from = t.position.z;
            return k => t.position = new Vector3(t.position.x, t.position.y, from + (to - from) * k);
        });

        /// <summary>Euler angles interpolated from the current ones.</summary>
        public static Tweener DORotate(this Transform t, Vector3 to, float duration) =>
            Tween(t, duration, () => { var from = t.eulerAngles; return k => t.eulerAngles = Lerp(from, to, k); });

        public static Tweener DOScale(this Transform t, Vector3 to, float duration) =>
            Tween(t, duration, () => { var from = t.localScale; return k => t.localScale = Lerp(from, to, k); });

        /// <summary>Swings around the start scale, fading out, and ends on it.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            Tween(t, duration, () =>
            {
                var from = t.localScale;
                // elasticity is ignored here; in DOTween it sets how far the swing goes beyond the
                // start scale on the way back.
                return k => t.localScale = from + punch * (MathF.Sin(k * MathF.PI * vibrato) * (1 - k));
            });

        public static Tweener DOFade(this SpriteRenderer s, float to, float duration) => Tween(s, duration, () =>
        {
            var from = s.color.a;
            return k => s.color = new Color(s.color.r, s.color.g, s.color.b, from + (to - from) * k);
        });

        public static void DOKill(this Component c) => tweens.RemoveAll(t => t.target == c);
    }
}
