/*
 * Orders window requests by priority and then by the order in which they were queued. Priority is
 * the window type's enum value plus 10000 unless the request is urgent, so urgent requests sort
 * first; a non-urgent Achievements request gives 16 + 10000 = 10016. Equals uses the argument's
 * isSingle: single types match on window type alone, and others fall to isEqual, which returns
 * false unless overridden.
 */
using System;

namespace winSystem
{
    /// <summary>
    /// Data that grop windows into types and deffine unique each other, means that it is unique context to show unique instance
    /// </summary>
    public abstract class BaseWindowInfo : IComparable<BaseWindowInfo>
    {
        public abstract BaseWindow.EType windowType { get; }
        public int priority { get { return (int)windowType + (isUrgent ? 0 : (commonWindowPriorityOffset)); } }
        protected abstract bool isSingle { get; }
        public abstract bool isUrgent { get; }

        public bool Equals(BaseWindowInfo info)
        {
            return info.isSingle ? windowType == info.windowType : isEqual(info);
        }

        protected virtual bool isEqual(BaseWindowInfo info)
        {
            return false;
        }

        public const int commonWindowPriorityOffset = 10000;

        public int CompareTo(BaseWindowInfo other)
        {
            if (priority < other.priority) return -1;
            else if (other.priority < priority) return 1;
            else
            {
                if (m_QueueNumber < other.m_QueueNumber) return -1;
                else if (other.m_QueueNumber < m_QueueNumber) return 1;
                else return 0;
            }
        }

        public void OnAddedToTheQueue()
        {
            // The counter is shared by all infos, so of two infos with equal priority the one
            // queued later sorts after.
            s_QueueCounter++;
            m_QueueNumber = s_QueueCounter;
        }

        static int s_QueueCounter = 0;
        int m_QueueNumber;
    }
}
