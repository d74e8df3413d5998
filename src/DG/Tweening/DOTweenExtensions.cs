using DG.Tweening;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// These extension methods add a shortcut to common methods
	/// used to set up DOTween tweens.
	/// </summary>
	public static class DOTweenExtensions
	{
		/// <summary>
		/// Quick way to setup shortcut methods.
		/// </summary>
		/// <param name="tween">The Tween to setup.</param>
		/// <param name="ease">Ease to apply to the tween.</param>
		/// <param name="autoKill">If <code>true</code>, the tween will be automatically killed upon completion.</param>
		public static T SetUp<T>(this T tween, Ease ease = Ease.Linear, bool autoKill = false) where T : Tween => tween.SetAutoKill(autoKill).SetEase(ease);
	}
}
