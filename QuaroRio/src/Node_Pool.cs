namespace QuaroRio
{
	public static class Node_Pool
	{
		/// <summary>
		/// The index Destroy hands back to the node's pool.
		/// </summary>
		public static void SetPoolIndex(this Node node, int index)
		{
			node.poolIndex = index;
		}
	}
}
