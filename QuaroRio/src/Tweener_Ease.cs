using DG.Tweening;

namespace QuaroRio
{
	/// <summary>
	/// The eases, reachable where DG.Tweening is not imported.
	/// </summary>
	public static class Tweener_Ease
	{
		public static Tween SetEase(this Tween tween, Ease ease)
		{
			return TweenSettingsExtensions.SetEase(tween, ease);
		}
		public static Tween SetEase(this Tween tween, Ease ease, float amplitude, float period)
		{
			return TweenSettingsExtensions.SetEase(tween, ease, amplitude, period);
		}
	}
}
