/*
 * Holds a deadline fixed at construction on Time.realtimeSinceStartup, which ignores time scale
 * and pauses, and reports whether it has passed and how long remains.
 */
using UnityEngine;

namespace Utils
{
    public class TimeMark
    {
        readonly float mFinishTimeMark;

        public TimeMark(int secondsToFinish)
        {
            mFinishTimeMark = Time.realtimeSinceStartup + secondsToFinish;
        }

        public TimeMark(float secondsToFinish)
        {
            mFinishTimeMark = Time.realtimeSinceStartup + secondsToFinish;
        }

        public bool isActive
        {
            get
            {
                return mFinishTimeMark > Time.realtimeSinceStartup;
            }
        }

        public float GetTimeToFinish()
        {
            float result = mFinishTimeMark - Time.realtimeSinceStartup;
            // Clamped to zero once the deadline has passed.
            if (result < 0f)
            {
                result = 0f;
            }

            return result;
        }

        public int GetTimeToFinishAsInt()
        {
            // Rounds to nearest, so 0.4 seconds left reads as 0 while isActive is still true.
            return Mathf.RoundToInt(GetTimeToFinish());
        }
    }
}
