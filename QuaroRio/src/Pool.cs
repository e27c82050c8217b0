using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace QuaroRio
{
    /**
     *  \brief Pool system.
     */
    public class Pool : MonoBehaviour
    {
		/// <summary>
		/// Elements 0..index are active and the rest are idle, so the active ones always form a
		/// prefix of the list.
		/// </summary>
		[Header("Pool references")]
		[SerializeField] protected GameObject reference;
		protected Pool.Parameters parameters = new Parameters();
        protected List<Node> elements = new List<Node>();

		/**
        *  Create pool element
        *  \fn Create() 
        *  \return Node prefab
        */
        public Node Create(){
			// The index moves first. Once it reaches capacity, one new instance is made, so the
			// pool grows by one at a time and never shrinks. For example, with capacity 3 and
			// index 2, the index becomes 3 and a fourth element is instantiated.
			parameters.index += 1;
			parameters.count += 1;
			if(parameters.index >= parameters.capacity){
				CreateElement();
			}
            return Element().Create();
        }
		/**
        *  Destroy pool element
        *  \fn Destroy(int index) 
        *  \return void
        */
		public void Destroy(int index){
			if(parameters.index >= 0){
				// The destroyed element is swapped with the last active one to keep the active
				// prefix contiguous. Both moved nodes get their pool index rewritten so later
				// Destroy calls find them. The index passed in must be the node's current pool
				// index.
				Swap(index, parameters.index);
				Node_Pool.SetPoolIndex(Element(index), index);
				Node_Pool.SetPoolIndex(Element(parameters.index), parameters.index);
				parameters.count -= 1;
				parameters.index -= 1;
			}
		}
		/**
        *  Create new pool element
        *  \fn CreateElement() 
        *  \return void
        */
		public void CreateElement(){
			GameObject element = Instantiate(reference);
			Node node = element.GetComponent<Node>();
			elements.Add(node);
			// The new node's pool index is its list position, which equals capacity before the
			// increment.
			Node_Pool.SetPoolIndex(node, parameters.capacity);
			node.states.pool = true;
			node.pool = this;
			parameters.capacity += 1;
		}
		/**
        *  Destroy pool element
        *  \fn DestroyElement() 
        *  \return void
        */
		public void DestroyElement(){

		}
		/**
        *  Get pool element
        *  \fn Element() 
        *  \return Node
        */
		public Node Element(){
			return Element(parameters.index);
		}
		/**
        *  Get pool element with index
        *  \fn Element(int index) 
        *  \return Node
        */
		public Node Element(int index){
			return elements[index];
		}
		/**
        *  Count active pool element
        *  \fn Count() 
        *  \return int
        */
		public int Count(){
			return parameters.count;
		}
		/**
        *  Get pool elements list
        *  \fn GetElements() 
        *  \return List<Node>
        */
		public List<Node> GetElements(){
			return elements;
		}
		/**
       *  Get pool reference
       *  \fn GetReference() 
       *  \return GameObject
       */
		public GameObject GetReference(){
			return reference;
		}
		/**
        *  Clear pool elements
        *  \fn Clear() 
        *  \return void
        */
		public void Clear(){
			foreach(Node node in elements){
				if(node.states.create){
					// The pool flag is lowered only while node.Destroy runs, then restored.
					node.states.pool = false;
					node.Destroy();
					node.states.pool = true;
					parameters.index -= 1;
				}
			}
			parameters.count = 0;
		}
		protected void Swap(int index1, int index2){
			Node tmp = elements[index1];
			elements[index1] = elements[index2];
			elements[index2] = tmp;
		}

		public virtual void Pause(){
			// Pause all node
			foreach(Node node in elements){
				if(node.states.create){
					Node_Pause.Pause(node);
				}
			}
		}
		public virtual void Resume(){
			// Resume all node
			foreach(Node node in elements){
				if(node.states.create){
					Node_Pause.Resume(node);
				}
			}
		}


        /**
         *  Pool parameters.
         */
        protected class Parameters
        {
            public int count = 0;
            public int capacity = 0;
            /// <summary>
            /// -1 means no element is active.
            /// </summary>
            public int index = -1;
        }
	}
}
