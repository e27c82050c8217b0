/*
 * Pauses and resumes together all sequences the node's Tweener has run.
 */
using DG.Tweening;

namespace QuaroRio
{
	public static class Node_Pause
	{
		public static void Pause(this Node node)
		{
			foreach (Tween tween in node.tweens) tween.Pause();
		}
		public static void Resume(this Node node)
		{
			foreach (Tween tween in node.tweens) tween.Play();
		}
	}
}
