using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace RenvaTra.ChainReactions
{
	/// <summary>
	/// Steps an IEnumerable once per Update. A yielded IEnumerable (or IEnumerator) runs
	/// to its end before the outer one goes on; a yielded WaitForSeconds waits on the
	/// time provider; null and anything else wait for the next Update.
	/// </summary>
	public class ChainReactionEnumerable : IChainReactionTimeEvent
	{
		private static readonly FieldInfo waitSecondsField =
			typeof(WaitForSeconds).GetField("m_Seconds", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

		private readonly IEnumerable enumerable;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private bool isComplete;
		private bool isWaiting;
		private float waitUntil;

		public ChainReactionEnumerable(IEnumerable pEnumerable)
		{
			enumerable = pEnumerable;
		}

		public ITimeProvider timeProvider { get; set; }

		public ChainReaction chainReaction { get; set; }

		public void Begin()
		{
			stack.Clear();
			isComplete = enumerable == null;
			isWaiting = false;
			if (!isComplete)
			{
				stack.Push(enumerable.GetEnumerator());
			}
		}

		public void Update()
		{
			if (isWaiting)
			{
				if (timeProvider.Now() < waitUntil)
				{
					return;
				}
				isWaiting = false;
			}

			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}

				object yielded = top.Current;
				if (yielded is IEnumerable && !(yielded is string))
				{
					stack.Push(((IEnumerable)yielded).GetEnumerator());
					continue;
				}
				if (yielded is IEnumerator)
				{
					stack.Push((IEnumerator)yielded);
					continue;
				}
				if (yielded is WaitForSeconds)
				{
					isWaiting = true;
					waitUntil = timeProvider.Now() + GetSeconds((WaitForSeconds)yielded);
				}
				return;
			}

			isComplete = true;
		}

		public void End()
		{
			stack.Clear();
		}

		public bool CheckComplete()
		{
			return isComplete;
		}

		private static float GetSeconds(WaitForSeconds pWait)
		{
			if (waitSecondsField != null)
			{
				object value = waitSecondsField.GetValue(pWait);
				if (value is float)
				{
					return (float)value;
				}
			}
			return 0f;
		}
	}
}
