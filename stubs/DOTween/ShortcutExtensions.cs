// Stand-in for DOTween's shortcut extensions (DG.Tweening, with the UI module's): tweens on engine components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector2 L2(Vector2 a, Vector2 b, float t) => a + (b - a) * t;
        static Vector3 L3(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        static float LF(float a, float b, float t) => a + (b - a) * t;
        static Color LC(Color a, Color b, float t) => a * (1f - t) + b * t;
        static Color Alpha(Color c, float a) { c.a = a; return c; }

        static float Near(float s, float e) { float d = (e - s) % 360f; return s + (d > 180f ? d - 360f : d < -180f ? d + 360f : d); }

        static Tweener V3(Object target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration) =>
            new TweenerCore<Vector3>(target, get, set, end, duration, L3, (a, b) => a + b);

        static Tweener Fade(Object target, System.Func<float> get, System.Action<float> set, float end, float duration) =>
            new TweenerCore<float>(target, get, set, end, duration, LF, (a, b) => a + b);

        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Tweener tw = new TweenerCore<Vector3>(t, () => local ? t.localEulerAngles : t.eulerAngles,
                v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }, end, duration, L3, (a, b) => a + b,
                mode == RotateMode.Fast ? (s, e) => new Vector3(Near(s.x, e.x), Near(s.y, e.y), Near(s.z, e.z)) : null);
            // WorldAxisAdd and LocalAxisAdd both become the same relative tween of the Euler
            // angles here; DOTween adds the rotation about the world axes or the local axes
            // respectively.
            return mode >= RotateMode.WorldAxisAdd ? tw.SetRelative() : tw;
        }

        /// <summary>
        /// The snapping argument is ignored here, and so it is in DOMove and DOLocalMove; in
        /// DOTween, true rounds every tweened value to a whole number.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            new TweenerCore<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, L2, (a, b) => a + b);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, true, endValue, duration, mode);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Fade(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, () => target.color.a, a => target.color = Alpha(target.color, a), endValue, duration);

        public static Tweener DOFade(this Material target, float endValue, string property, float duration) =>
            Fade(target, () => target.GetColor(property).a, a => target.SetColor(property, Alpha(target.GetColor(property), a)), endValue, duration);

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration) =>
            new TweenerCore<Color>(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, LC, (a, b) => a + b);
    }
}
