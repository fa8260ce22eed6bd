using System;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Stands for a key or index that is not there. It compares equal to null and reads as
    /// empty; the first write through it puts a real node under that key in its parent (and, when
    /// the parent is itself missing, in the parent's parent).
    /// </summary>
    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode mParent;
        private string mKey;

        /// <summary>aKey null means "append to the parent array".</summary>
        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
            mParent = aParent;
            mKey = aKey;
        }

        private T Set<T>(T aNode) where T : JSONNode
        {
            if (!ReferenceEquals(mParent, null))
            {
                if (mKey == null)
                    mParent.Add(aNode);
                else
                    mParent[mKey] = aNode;
                mParent = null;
            }
            return aNode;
        }

        internal override bool IsNullLike
        {
            get { return true; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set
            {
                JSONArray array = new JSONArray();
                array.Add(value);
                Set(array);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                JSONClass obj = new JSONClass();
                obj[aKey] = value;
                Set(obj);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
            {
                JSONArray array = new JSONArray();
                array.Add(aItem);
                Set(array);
            }
            else
            {
                JSONClass obj = new JSONClass();
                obj.Add(aKey, aItem);
                Set(obj);
            }
        }

        public override string Value
        {
            get { return string.Empty; }
            set { Set(new JSONData(value)); }
        }

        public override int AsInt
        {
            get { return 0; }
            set { Set(new JSONData(value)); }
        }

        public override float AsFloat
        {
            get { return 0f; }
            set { Set(new JSONData(value)); }
        }

        public override bool AsBool
        {
            get { return false; }
            set { Set(new JSONData(value)); }
        }

        /// <summary>An empty array that is not put in the parent (reading does not change it).</summary>
        public override JSONArray AsArray
        {
            get { return new JSONArray(); }
        }

        public override JSONClass AsObject
        {
            get { return new JSONClass(); }
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public override string ToString(string aPrefix)
        {
            return string.Empty;
        }

        internal override void WriteTo(StringBuilder aSb, string aIndent)
        {
            aSb.Append("null");
        }
    }
}
