/*
 * Scene history entries: SHData wraps a string and compares by its value, while SHSceneState pairs
 * a scene name with a target part. SHSceneState equality and hashing use only the scene name and
 * the part given to the constructor. Reassigning targetPart or openedWindowInfo therefore does not
 * change which states count as equal.
 */
using System;
using winSystem;

namespace Scene.History
{
    public class SHData
   {
        private string _data;

        public SHData(string a_data)
        {
            _data = a_data;
        }

        public string data
        {
            get { return _data; }
        }

        public override bool Equals(object obj)
        {
            SHData shData = obj as SHData;
            if (shData == null)
                return false;

            return _data == shData._data;
        }

        public override int GetHashCode()
        {
            return _data.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[SHData: {0}]", _data);
        }
    }

    public class SHSceneState  {

        /// <summary>
        /// Keeps the constructor's part for equality after targetPart has been reassigned.
        /// </summary>
        private SHData _startTargetPart;

        public SHData targetPart;

        public readonly string sceneName;
        public BaseWindowInfo openedWindowInfo;

        public SHSceneState(string sceneName, SHData data)
        {
            this.sceneName = sceneName;
            targetPart = data;
            _startTargetPart = data; 
        }

        public override bool Equals(object obj)
        {
            SHSceneState other = obj as SHSceneState;
            if (other == null) 
                return false; 

            if (sceneName != other.sceneName) 
                return false;

            // Two null starting parts match each other; a null part never matches a non-null one.
            if (_startTargetPart == null)
            {
                if (other._startTargetPart != null)
                    return false;
            } else if (!_startTargetPart.Equals(other._startTargetPart))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            int hash = sceneName.GetHashCode();
            if (_startTargetPart != null)
            {
                // XOR with the part's hash; without a part the hash is the scene name's alone,
                // which keeps it in step with Equals.
                hash = hash ^ _startTargetPart.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            return string.Format("[SHSceneState {0}, {1}, {2}, {3}]", sceneName, _startTargetPart, targetPart, openedWindowInfo);
        }
    }
}
