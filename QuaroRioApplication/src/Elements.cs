/*
 * Groups the scene's object pools by skin: each SkinPool holds plate pools for the begin, easy,
 * mid, hard and finish sections, a broken-arch pool set and three character decoration pools.
 * Clear, Pause and Resume on Elements fan out to each skin and from there to every pool it holds,
 * so one call reaches all of them. PlatePool can also pick a single pool by index or at random
 * within a range.
 */
using System;
using UnityEngine;
using QuaroRio.Application.Entities;

namespace QuaroRio.Application{
	public class Elements : MonoBehaviour{
		[Header("Elements references")]
		public Pool currency;
		
		[Header("Plate Pool Elements references")]
		public SkinPool[] skinPool;

		[Serializable]
		public class SkinPool{
			/// <summary>
			/// Number of plates this skin offers; Counter uses it to scan and wrap plate unlock
			/// indexes.
			/// </summary>
			public int plates;
			public PlatePool plateBegin;
			public PlatePool plateEasy;
			public PlatePool plateMid;
			public PlatePool plateHard;
			public PlatePool plateFinish;
			public ArchBrokenPool archBrokenPool;

			public Pool characterDecoration1;
			public Pool characterDecoration2;
			public Pool characterDecoration3;

			public virtual void Clear(){
				plateBegin.Clear();
				plateEasy.Clear();
				plateMid.Clear();
				plateHard.Clear();
				plateFinish.Clear();

				archBrokenPool.Clear();
				characterDecoration1.Clear();
				characterDecoration2.Clear();
				characterDecoration3.Clear();
			}

			public virtual void Resume(){
				plateBegin.Resume();
				plateEasy.Resume();
				plateMid.Resume();
				plateHard.Resume();
				plateFinish.Resume();

				archBrokenPool.Resume();
				characterDecoration1.Resume();
				characterDecoration2.Resume();
				characterDecoration3.Resume();
			}

			public virtual void Pause(){
				plateBegin.Pause();
				plateEasy.Pause();
				plateMid.Pause();
				plateHard.Pause();
				plateFinish.Pause();

				archBrokenPool.Pause();
				characterDecoration1.Pause();
				characterDecoration2.Pause();
				characterDecoration3.Pause();
			}
		}

		[Serializable]
		public class PlatePool{
			/// <summary>
			/// Pool variants for one section, cleared, paused or resumed together.
			/// </summary>
			public Pool[] decorations;

			public virtual void Clear(){
				foreach(Pool pool in decorations){
					pool.Clear();
				}
			}

			public virtual void Resume(){
				foreach(Pool pool in decorations){
					pool.Resume();
				}
			}

			public virtual void Pause(){
				foreach(Pool pool in decorations){
					pool.Pause();
				}
			}

			public Pool GetPool(int index = 0){
				return decorations[Math.Range(index, 0, decorations.Length - 1)];
			}

			public Pool GetRandomPool(int index = 0){
				return decorations[Math.Random(Math.Range(index, 0, decorations.Length - 1), decorations.Length - 1)];
			}

			public Pool GetRandomPool(int from, int to){
				return decorations[Math.Random(Math.Range(from, 0, decorations.Length - 1), Math.Range(to, 0, decorations.Length - 1))];
			}
		}

		[Serializable]
		public class ArchBrokenPool{
			public Pool[] decorations;

			public virtual void Clear(){
				foreach(Pool pool in decorations){
					pool.Clear();
				}
			}

			public virtual void Resume(){
				foreach(Pool pool in decorations){
					pool.Resume();
				}
			}

			public virtual void Pause(){
				foreach(Pool pool in decorations){
					pool.Pause();
				}
			}

			public Pool GetPool(int index = 0){
				// Unlike PlatePool.GetPool, the index is used as given, so it must already lie
				// within decorations.
				return decorations[index];
			}
		}

		public virtual void Clear(){
			foreach(SkinPool skin in skinPool){
				skin.Clear();
			}
		}

		public virtual void Pause(){
			foreach(SkinPool skin in skinPool){
				skin.Pause();
			}
		}

		public virtual void Resume(){
			foreach(SkinPool skin in skinPool){
				skin.Resume();
			}
		}
	}
}
