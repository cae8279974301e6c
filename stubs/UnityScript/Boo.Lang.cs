// Stand-in for the Boo runtime (Boo.Lang) that UnityScript compiles against: Hash and the generator bases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	// Boo's hash literal type: a plain Hashtable (a missing key reads as null).
	[Serializable]
	public class Hash : Hashtable
	{
	}

	// A Boo generator: an enumerable whose enumerator is a compiled state machine.
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	// The state machine of a Boo generator: MoveNext switches on _state, Yield records the next
	// state and the value yielded. A fresh enumerator is in state 0.
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>, IEnumerator
	{
		protected T _current;
		protected int _state;

		public T Current { get { return _current; } }
		object IEnumerator.Current { get { return _current; } }

		public abstract bool MoveNext();
		public virtual void Reset() { throw new NotSupportedException("a generator cannot be reset"); }
		public virtual void Dispose() { }

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}
