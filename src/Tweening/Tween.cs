using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Tweening
{
	/// <summary>
	/// A base class for tweening objects with 2 values.
	/// Contains a virtual method <see cref="TweenBase.SetStart"/> and <see cref="TweenBase.SetEnd"/> can be used to override
	/// but by default they just call the <see cref="TweenBase.OnToStartComplete"/> and <see cref="TweenBase.OnToEndComplete"/> events.
	/// </summary>
	/// <typeparam name="T">The type of object being tweened.</typeparam>
	public abstract class Tween<T> : TweenBase
	{
		/// <summary>
		/// Start is the value that TweenToStart animates toward. SetToStart makes TweenToEnd jump
		/// to Start before it begins.
		/// </summary>
		public T Start;
		public bool SetToStart;
		/// <summary>
		/// End is the value that TweenToEnd animates toward. SetToEnd makes TweenToStart jump to
		/// End before it begins.
		/// </summary>
		public T End;
		public bool SetToEnd;
	}

	/// <summary>
	/// A tween base class for tweening a RectTransform.
	/// </summary>
	/// <typeparam name="T">The type of object being tweened.</typeparam>
	[RequireComponent(typeof(RectTransform))]
	public abstract class TweenUI<T> : Tween<T>
	{
		/// <summary>
		/// This field caches the lookup so GetComponent runs once. RequireComponent means a
		/// RectTransform is always present to find.
		/// </summary>
		private RectTransform m_rectTransform;
		public RectTransform rectTransform
		{
			get
			{
				if (!m_rectTransform)
					m_rectTransform = GetComponent<RectTransform>();
				return m_rectTransform;
			}
		}
	}

	/// <summary>
	/// A base class for tweening objects using DOTween.
	/// Upon completion, a <see cref="UnityEvent"/> is called on all scripts deriving from this class.
	/// </summary>
	public abstract class TweenBase : MonoBehaviour
	{
		public bool AutoKill = true;
		public Ease Ease = Ease.Linear;
		public float Duration = 1f;
		public bool Snapping = false;
		public UnityEvent OnToStartComplete = new UnityEvent();
		public UnityEvent OnToEndComplete = new UnityEvent();

		public abstract void TweenToStart();
		public abstract void TweenToEnd();

		/// <summary>
		/// The base versions only raise the completion events. Overrides that place the object,
		/// like TweenUIMove, run the base last, so listeners see the new position.
		/// </summary>
		public virtual void SetStart() => OnToStartComplete.Invoke();
		public virtual void SetEnd() => OnToEndComplete.Invoke();

		/// <summary>
		/// Sets up a tween through common methods.
		/// </summary>
		/// <param name="tween"></param>
		/// <param name="complete"></param>
		protected void SetUp(Tween tween, UnityEvent complete) => tween.SetEase(Ease)
			.SetAutoKill(AutoKill)
			.OnComplete(() => complete.Invoke());
	}

	/// <summary>
	/// A script used to tween a RectTransform with an anchored position tween.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class TweenUIMove : TweenUI<Vector2>
	{
		/// <summary>
		/// The event fires after anchoredPosition is assigned, so a listener reads the new value.
		/// </summary>
		public override void SetStart()
		{
			rectTransform.anchoredPosition = Start;
			base.SetStart();
		}
		public override void SetEnd()
		{
			rectTransform.anchoredPosition = End;
			base.SetEnd();
		}
		public override void TweenToStart()
		{
			// SetToEnd matters only here. It makes the tween always start from End instead of the
			// current position.
			if (SetToEnd)
				rectTransform.anchoredPosition = End;
			SetUp(rectTransform.DOAnchorPos(Start, Duration, Snapping), OnToStartComplete);
		}
		public override void TweenToEnd()
		{
			// SetToStart matters only here. It makes the tween always start from Start instead of
			// the current position.
			if (SetToStart)
				rectTransform.anchoredPosition = Start;
			SetUp(rectTransform.DOAnchorPos(End, Duration, Snapping), OnToEndComplete);
		}
	}
}
