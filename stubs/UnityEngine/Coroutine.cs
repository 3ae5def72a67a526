// Stand-in for Unity's UnityEngine.Coroutine: a running coroutine (the stack of enumerators lives in the scheduler).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        // Not Unity's: the state the scheduler keeps.
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_WaitFrame = -1;
        internal float m_WaitUntilTime = float.NegativeInfinity;
        internal Coroutine m_WaitFor;
        internal object m_WaitObject;

        internal Coroutine()
        {
        }
    }
}
