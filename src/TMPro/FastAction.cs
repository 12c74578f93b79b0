/*
 * Keeps an ordered, duplicate-free list of callbacks and invokes them in insertion order, in four
 * variants for zero to three arguments that share the same code. A linked list holds the call
 * order, while a dictionary maps each delegate to its node, so Add and Remove find an entry
 * without scanning. The two collections must change together: Add inserts into both, Remove
 * deletes from both, and Call only reads the list.
 */
using System;
using System.Collections.Generic;

namespace TMPro
{
	public class FastAction
	{
		/// <summary>
		/// Delegates compare equal when they have the same target and method, so adding the same
		/// method of the same object twice keeps one entry.
		/// </summary>
		LinkedList<Action> delegates = new LinkedList<Action>();
		Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

		public void Add(Action rhs)
		{
			// A duplicate is ignored rather than moved, so it keeps its original place in the call
			// order. A null rhs throws ArgumentNullException from the dictionary.
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action rhs)
		{
			LinkedListNode<Action> node;
			// Removing a delegate that was never added, or was already removed, does nothing.
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call()
		{
			// A handler added during Call is appended to the end and runs in the same pass. A
			// handler that removes itself loses its link to the next one, so that link is kept
			// first.
			var current = delegates.First;
			while (current != null)
			{
				var next = current.Next;
				current.Value.Invoke();
				current = current.List != null ? current.Next : next;
			}
		}
	}

	public class FastAction<A>
	{
		LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
		Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

		public void Add(Action<A> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A> rhs)
		{
			LinkedListNode<Action<A>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		/// <summary>
		/// Walks the list the same way as the parameterless Call, passing the argument to each
		/// handler.
		/// </summary>
		public void Call(A a)
		{
			var current = delegates.First;
			while (current != null)
			{
				var next = current.Next;
				current.Value.Invoke(a);
				current = current.List != null ? current.Next : next;
			}
		}
	}

	public class FastAction<A, B>
	{
		LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();
		Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

		public void Add(Action<A, B> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A, B> rhs)
		{
			LinkedListNode<Action<A, B>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b)
		{
			var current = delegates.First;
			while (current != null)
			{
				var next = current.Next;
				current.Value.Invoke(a, b);
				current = current.List != null ? current.Next : next;
			}
		}
	}

	public class FastAction<A, B, C>
	{
		LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
		Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();

		public void Add(Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A, B, C> rhs)
		{
			LinkedListNode<Action<A, B, C>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b, C c)
		{
			var current = delegates.First;
			while (current != null)
			{
				var next = current.Next;
				current.Value.Invoke(a, b, c);
				current = current.List != null ? current.Next : next;
			}
		}
	}
}
