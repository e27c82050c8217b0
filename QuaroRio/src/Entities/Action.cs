/*
 * Keeps parameterless callbacks and runs them all, in the order added, each time Invoke is called.
 */
using System;
using System.Collections.Generic;

namespace QuaroRio.Entities
{
	/**
	 *  \brief Action: the listeners of a button click.
	 */
	[Serializable]
	public class Action
	{
		private List<System.Action> listeners = new List<System.Action>();

		public void AddListener(System.Action listener)
		{
			listeners.Add(listener);
		}
		public void Invoke()
		{
			// Iterates a snapshot, so a listener added during Invoke runs only on the next call
			// instead of breaking the loop.
			foreach (System.Action listener in listeners.ToArray()) listener();
		}
	}
}
