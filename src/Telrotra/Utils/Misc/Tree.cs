using System.Collections.Generic;

namespace Telrotra.Utils.Misc
{
	/// <summary>
	/// A node holding a value and its ordered child trees.
	/// </summary>
	public class Tree<T>
	{
		private readonly List<Tree<T>> children = new List<Tree<T>>();

		public T Data { get; }

		public int ChildCount { get { return children.Count; } }

		/// <summary>
		/// The children in the order they were added.
		/// </summary>
		public Tree<T> this[int index] { get { return children[index]; } }

		public Tree(T data)
		{
			Data = data;
		}

		public void AddChild(Tree<T> child)
		{
			children.Add(child);
		}
	}
}
