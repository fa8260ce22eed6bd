/*
 * Stores a JSON object as a dictionary for lookup plus a list of keys in the order they were first
 * added. Every add, remove, enumeration and write goes through both, so they stay in step. A read
 * of a missing key returns a placeholder tied to this object and that key, so a later write
 * through it inserts the key here. Positional access walks the key list, and WriteTo emits keys in
 * that order, recursing into values with the same indent rules as arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON object. Keys keep the order they were first added in; enumerating gives
    /// KeyValuePair&lt;string, JSONNode&gt; items.
    /// </summary>
    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> mDict = new Dictionary<string, JSONNode>();
        /// <summary>
        /// mOrder only gains a key in Add when the key is new, so replacing a value keeps the key
        /// at its first position.
        /// </summary>
        private readonly List<string> mOrder = new List<string>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                // The null check comes first because Dictionary lookups throw on a null key. A
                // null-key placeholder then adds under a generated key when written, because its
                // write calls Add(null, ...).
                if (aKey != null && mDict.TryGetValue(aKey, out node))
                    return node;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        /// <summary>The value at that position in key order.</summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                // This placeholder has no parent, so anything written through it is not stored
                // anywhere.
                if (aIndex < 0 || aIndex >= mOrder.Count)
                    return new JSONLazyCreator(null, null);
                return mDict[mOrder[aIndex]];
            }
            set
            {
                // Unlike arrays, an out-of-range index write never adds a key; it is dropped.
                if (aIndex < 0 || aIndex >= mOrder.Count)
                    return;
                // The ?? operator checks the reference only, so only a true null becomes a null
                // literal here.
                mDict[mOrder[aIndex]] = value ?? JSONData.CreateNull();
            }
        }

        public override int Count
        {
            get { return mOrder.Count; }
        }

        /// <summary>Sets aKey (replacing its value); a null key adds under a new unique key.</summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            // Each null-key add gets a fresh GUID string, so it always creates a new entry at the
            // end.
            if (aKey == null)
                aKey = Guid.NewGuid().ToString();
            if (ReferenceEquals(aItem, null))
                aItem = JSONData.CreateNull();
            // For example, Add("a",1), Add("b",2), Add("a",3) leaves order a, b with a = 3.
            if (!mDict.ContainsKey(aKey))
                mOrder.Add(aKey);
            mDict[aKey] = aItem;
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode node;
            if (aKey == null || !mDict.TryGetValue(aKey, out node))
                return null;
            // Both collections are updated so that Count, positions and output stay aligned.
            mDict.Remove(aKey);
            mOrder.Remove(aKey);
            return node;
        }

        /// <summary>
        /// Unlike the string indexer, this returns a real null for a missing key, so callers can
        /// use plain reference checks.
        /// </summary>
        public override JSONNode GetValueOrNull(string aKey)
        {
            JSONNode node;
            if (aKey != null && mDict.TryGetValue(aKey, out node))
                return node;
            return null;
        }

        internal bool TryGet(string aKey, out JSONNode aNode)
        {
            aNode = null;
            return aKey != null && mDict.TryGetValue(aKey, out aNode);
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                // Iterates a snapshot of the keys; a key removed meanwhile fails TryGetValue and
                // is skipped.
                foreach (string key in mOrder.ToArray())
                {
                    JSONNode node;
                    if (mDict.TryGetValue(key, out node))
                        yield return node;
                }
            }
        }

        /// <summary>The key-value pairs in key order (a copy, so the object may change meanwhile).</summary>
        public new IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (string key in mOrder.ToArray())
            {
                JSONNode node;
                if (mDict.TryGetValue(key, out node))
                    yield return new KeyValuePair<string, JSONNode>(key, node);
            }
        }

        internal override IEnumerator GetItemEnumerator()
        {
            return GetEnumerator();
        }

        internal override void WriteTo(StringBuilder aSb, string aIndent)
        {
            if (mOrder.Count == 0)
            {
                aSb.Append("{}");
                return;
            }
            // Example output: {"a":1} on one line, or "{\n\t\"a\" : 1\n}" with indent "".
            string inner = aIndent == null ? null : aIndent + INDENT_STEP;
            aSb.Append('{');
            for (int i = 0; i < mOrder.Count; i++)
            {
                if (i > 0)
                    aSb.Append(',');
                if (inner != null)
                    aSb.Append('\n').Append(inner);
                WriteString(aSb, mOrder[i]);
                // The one-line form uses a bare colon; the indented form puts spaces around it.
                aSb.Append(inner == null ? ":" : " : ");
                mDict[mOrder[i]].WriteTo(aSb, inner);
            }
            if (aIndent != null)
                aSb.Append('\n').Append(aIndent);
            aSb.Append('}');
        }
    }
}
