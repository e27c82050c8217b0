namespace QuaroRio
{
	/// <summary>
	/// The fill a node shows, 0 to 1.
	/// </summary>
	public static class Node_Progress
	{
		public static void SetProgress(this Node node, double progress)
		{
			node.progress = (float)progress;
		}
	}
}
