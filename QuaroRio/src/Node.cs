using System;
using UnityEngine;
using DG.Tweening;

namespace QuaroRio
{
	/**
	 *  \brief Node: a scene element that is created (shown) and destroyed (hidden), runs tweens
	 *  and may belong to a Pool.
	 */
	public class Node : Entities.Tweener
	{
		[Serializable]
		public struct States
		{
			public bool create;
			public bool pool;
		}
		public struct Components
		{
			public Camera camera;
			public MeshRenderer meshRenderer;
		}

		public States states;
		/// <summary>
		/// Set by the pool that made the node.
		/// </summary>
		[NonSerialized] public Pool pool;
		internal int poolIndex;
		internal Color color = new Color(1, 1, 1, 1);
		internal float progress;
		internal Vector2 size;
		internal Sprite sprite;
		bool started;
		/// <summary>
		/// Saved as created in the scene: such a node is not created by code but comes and goes
		/// with the node above it.
		/// </summary>
		bool placed;

		private void Awake()
		{
			Begin();
		}
		void Begin()
		{
			if (started) return;
			started = true;
			placed = states.create;
			OnStart();
		}

		/**
		*  Create (show) the node
		*  \fn Create(bool stop)
		*  \return Node
		*/
		/// <summary>
		/// Stop also stops the node's running tweens first and brings back the placed nodes under
		/// it that were destroyed. Created means the GameObject is active.
		/// </summary>
		public Node Create(bool stop = false)
		{
			if (stop) StopTweens();
			Begin();
			states.create = true;
			gameObject.SetActive(true);
			OnCreate();
			Placed(transform, true, stop);
			return this;
		}
		/**
		*  Destroy (hide) the node
		*  \fn Destroy(bool stop)
		*  \return void
		*/
		/// <summary>
		/// Does nothing unless the node is created. A pooled node goes back to its pool.
		/// </summary>
		public void Destroy(bool stop = false)
		{
			if (states.create == false) return;
			if (stop) StopTweens();
			states.create = false;
			OnDestroy();
			Placed(transform, false, false);
			gameObject.SetActive(false);
			if (states.pool) pool.Destroy(poolIndex);
		}

		/// <summary>
		/// Runs OnCreate or OnDestroy on the placed nodes under the given transform, through plain
		/// objects and placed nodes but not through nodes that code creates.
		/// </summary>
		static void Placed(Transform parent, bool create, bool again)
		{
			foreach (Transform child in parent)
			{
				Node node = child.GetComponent<Node>();
				if (node == null) Placed(child, create, again);
				else if (node.placed && node.states.create)
				{
					if (create) node.OnCreate(); else node.OnDestroy();
					Placed(child, create, again);
				}
				else if (node.placed && create && again) node.Create(true);
			}
		}

		public Components GetComponents()
		{
			return new Components { camera = GetComponent<Camera>(), meshRenderer = GetComponent<MeshRenderer>() };
		}

		#region Hooks
		protected virtual void OnStart() { }
		protected virtual void OnCreate() { }
		protected virtual void OnDestroy() { }
		protected virtual void Update() { }
		protected virtual void LateUpdate() { }
		protected virtual void OnBecameVisible() { }
		protected virtual void OnBecameInvisible() { }
		#endregion

		#region Tweens without receiver
		public Tween Delay(double duration) { return Tweener_Delay.Delay(this, duration); }
		public Tween Finish(System.Action ended) { return Tweener_Misc.Finish(this, ended); }
		protected static Tween Delay(Node node, double duration) { return Tweener_Delay.Delay(node, duration); }
		protected static Tween Finish(Node node, System.Action ended) { return Tweener_Misc.Finish(node, ended); }
		protected static Tween Fade(Node node, double duration, double finalFade) { return Tweener_Color.Fade(node, duration, finalFade); }
		protected static Tween Move(Node node, double duration, double x, double y, double delay) { return Tweener_Move.Move(node, duration, x, y, delay); }
		protected static Tween MoveBy(Node node, double duration, double x, double y) { return Tweener_Move.MoveBy(node, duration, x, y); }
		protected static Tween Scale(Node node, double duration, double finalScale) { return Tweener_Scale.Scale(node, duration, finalScale); }
		protected static Tween RotateBy(Node node, double duration, double x, double y, double z) { return Tweener_Rotate.RotateBy(node, duration, x, y, z); }
		protected static Tween Loops(Node node, LoopType loop) { return Tweener_Misc.Loops(node, loop); }
		protected static Tween Progress(Node node, double duration, double finalProgress) { return Tweener_Progress.Progress(node, duration, finalProgress); }
		protected static void SetFade(Node node, double fade) { Node_Color.SetFade(node, fade); }
		protected static void SetScale(Node node, double scale) { Node_Scale.SetScale(node, scale); }
		protected static void SetRotation(Node node, double z) { Node_Rotation.SetRotation(node, z); }
		protected static void SetPosition(Node node, double x, double y) { Node_Position.SetPosition(node, x, y); }
		#endregion
	}
}
