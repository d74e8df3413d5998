using DG.Tweening;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// These extension methods add a shortcut <code>to</code> common methods
	/// used <code>to</code> set up DOTween tweens.
	/// </summary>
	public static class DOTweenExtensions
	{
		/// <summary>
		/// Quick way <code>to</code> setup shortcut methods.
		/// </summary>
		/// <param name="tween">The Tween <code>to</code> setup.</param>
		/// <param name="ease">Ease <code>to</code> apply <code>to</code> the tween.</param>
		/// <param name="autoKill">If <code>true</code>, the tween will be automatically killed upon completion.</param>
		public static T SetUp<T>(this T tween, Ease ease = Ease.Linear, bool autoKill = false) where T : Tween => tween.SetAutoKill(autoKill).SetEase(ease);
	}
}
