/*
 * Keeps a JSON array's items in a list in the order they were added and writes them back as JSON
 * text. An index read that is out of range returns a placeholder tied to this array with no key,
 * so a later write through it appends here; an index write that is out of range appends directly.
 * A null reference handed in is stored as a null-literal JSONData. WriteTo recurses into each item
 * one indent step deeper, or passes null all the way down for one-line output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    /// <summary>A JSON array; enumerating gives its JSONNode items in order.</summary>
    public class JSONArray : JSONNode
    {
        /// <summary>
        /// Holds no null references, because the indexer setter and Add both swap one for a
        /// null-literal node.
        /// </summary>
        private readonly List<JSONNode> mList = new List<JSONNode>();

        /// <summary>Reading past the end gives a missing node; writing past the end appends.</summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                // For example, on a two-item array, arr[5]["x"] = v builds a new object {"x": v}
                // through the placeholder and appends it at index 2, not at 5.
                if (aIndex < 0 || aIndex >= mList.Count)
                    return new JSONLazyCreator(this, null);
                return mList[aIndex];
            }
            set
            {
                // ReferenceEquals is used because the overloaded == also treats placeholders and
                // null-literal nodes as null; only a true null reference is replaced.
                if (ReferenceEquals(value, null))
                    value = JSONData.CreateNull();
                // Both -1 and Count fall here, so neither throws; they append at the end.
                if (aIndex < 0 || aIndex >= mList.Count)
                    mList.Add(value);
                else
                    mList[aIndex] = value;
            }
        }

        /// <summary>Arrays have no keys: a write appends the value.</summary>
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Add(value); }
        }

        public override int Count
        {
            get { return mList.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            mList.Add(ReferenceEquals(aItem, null) ? JSONData.CreateNull() : aItem);
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                // Walks a snapshot, so adding or replacing items during enumeration does not break
                // the loop.
                foreach (JSONNode node in mList.ToArray())
                    yield return node;
            }
        }

        /// <summary>The items in order (a copy, so the array may change meanwhile).</summary>
        public new IEnumerator<JSONNode> GetEnumerator()
        {
            foreach (JSONNode node in mList.ToArray())
                yield return node;
        }

        internal override IEnumerator GetItemEnumerator()
        {
            return GetEnumerator();
        }

        internal override void WriteTo(StringBuilder aSb, string aIndent)
        {
            // An empty array is "[]" with no line break, even in indented output.
            if (mList.Count == 0)
            {
                aSb.Append("[]");
                return;
            }
            // For example, [1,2] with indent "" gives "[\n\t1,\n\t2\n]", and with indent null
            // gives "[1,2]".
            string inner = aIndent == null ? null : aIndent + INDENT_STEP;
            aSb.Append('[');
            for (int i = 0; i < mList.Count; i++)
            {
                if (i > 0)
                    aSb.Append(',');
                if (inner != null)
                    aSb.Append('\n').Append(inner);
                mList[i].WriteTo(aSb, inner);
            }
            if (aIndent != null)
                aSb.Append('\n').Append(aIndent);
            aSb.Append(']');
        }
    }
}
