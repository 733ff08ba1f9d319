// Stand-in for DOTween (DG.Tweening): the shortcut tweens on engine components that the game calls.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener V3(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => (b - a).magnitude);
		}

		static Tweener V2(Object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return new TweenerCore<Vector2>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => (b - a).magnitude);
		}

		// Punch and shake: a plain decaying oscillation around the start value, back at it in the end.
		static Tweener Oscillate(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			Tweener tw = new TweenerCore<Vector3>(target, getter, setter, punch, duration, (a, b, t) =>
			{
				float o = Mathf.Sin(t * vibrato * Mathf.PI) * (1 - t);
				return a + b * (o < 0 ? o * elasticity : o);
			}, null);
			tw.ease = Ease.Linear;
			return tw;
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);
		}

		/// <summary>
		/// The snapping argument is ignored in this stub; in DOTween, true makes the tween round
		/// the values it sets to whole numbers.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
		}

		/// <summary>
		/// Snapping is ignored here too; DOTween would round the x it sets to a whole number.
		/// </summary>
		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			Tweener tw = DOTween.To(() => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);
			tw.target = target;
			return tw;
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Oscillate(target, () => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity);
		}

		// The direction is random within +-randomness degrees of up.
		public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90)
		{
			Transform tr = target.transform;
			// One direction is picked for the whole shake, whereas DOTween shakes in a new random
			// direction at each vibration.
			float angle = (90 + Random.Range(-randomness, randomness)) * Mathf.Deg2Rad;
			Vector3 dir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
			return Oscillate(target, () => tr.localPosition, x => tr.localPosition = x, dir * strength, duration, vibrato, 1);
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return new TweenerCore<Color>(target, () => target.color, x => target.color = x, endValue, duration, (a, b, t) => a + (b - a) * t, null);
		}

		/// <summary>
		/// Snapping is ignored here; DOTween would round the size it sets.
		/// </summary>
		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return V2(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration);
		}

		/// <summary>
		/// Snapping is ignored here; DOTween would round the position it sets.
		/// </summary>
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration);
		}

		// Kills the running tweens whose target is this object.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
