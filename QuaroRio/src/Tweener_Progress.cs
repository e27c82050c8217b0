/*
 * Tweens node.progress from its value at tween start to finalProgress through
 * Node_Progress.SetProgress; 0 toward 1 gives 0.25 at progress 0.25.
 */
using DG.Tweening;

namespace QuaroRio
{
	public static class Tweener_Progress
	{
		public static Tween Progress(this Node node, double duration, double finalProgress)
		{
			float start = 0;
			return Tweener_Misc.To(node, duration, () => start = node.progress, progress => Node_Progress.SetProgress(node, start + ((float)finalProgress - start) * progress));
		}
	}
}
