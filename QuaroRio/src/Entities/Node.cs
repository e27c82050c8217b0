namespace QuaroRio.Entities.Node
{
	/**
	 *  \brief Target of the `Node` alias in Screens/Wheel.cs, where QuaroRio.Node is found first; the
	 *  nodes themselves are QuaroRio.Node.
	 */
	internal static class Placeholder
	{
	}
}
