using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every JSON value. Reading a key or index that is not there gives a node that
    /// compares equal to null, whose Value is "" and whose As* numbers are 0, so chained reads
    /// never throw; writing through such a node creates the missing parts.
    /// </summary>
    public class JSONNode : IEnumerable
    {
        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(null, null); }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(null, null); }
            set { }
        }

        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public void Add(JSONNode aItem)
        {
            Add(null, aItem);
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            get { yield break; }
        }

        /// <summary>
        /// Objects give KeyValuePair&lt;string, JSONNode&gt; items, arrays their nodes, values nothing.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return GetItemEnumerator();
        }

        internal virtual IEnumerator GetItemEnumerator()
        {
            yield break;
        }

        /// <summary>
        /// The child under aKey, or a real null when this is no object or has no such key.
        /// </summary>
        public virtual JSONNode GetValueOrNull(string aKey)
        {
            return null;
        }

        /// <summary>True for a missing value and for the JSON literal null.</summary>
        internal virtual bool IsNullLike
        {
            get { return false; }
        }

        public virtual int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (int)d;
                return 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        private double ValueAsDouble()
        {
            double d;
            if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0.0;
        }

        public virtual float AsFloat
        {
            get { return (float)ValueAsDouble(); }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        /// <summary>"true"/"false" in any case, or a number (non-zero is true).</summary>
        public virtual bool AsBool
        {
            get
            {
                string v = Value;
                bool b;
                if (bool.TryParse(v, out b))
                    return b;
                double d;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d != 0.0;
                return false;
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        /// <summary>The node as JSON text.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb, null);
            return sb.ToString();
        }

        /// <summary>The node as indented JSON text, each line starting with aPrefix.</summary>
        public virtual string ToString(string aPrefix)
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb, aPrefix ?? string.Empty);
            return sb.ToString();
        }

        /// <summary>Writes JSON text; a null aIndent writes it on one line.</summary>
        internal virtual void WriteTo(StringBuilder aSb, string aIndent)
        {
            aSb.Append("null");
        }

        internal const string INDENT_STEP = "\t";

        internal static void WriteString(StringBuilder aSb, string aText)
        {
            aSb.Append('"');
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '"': aSb.Append("\\\""); break;
                    case '\\': aSb.Append("\\\\"); break;
                    case '\n': aSb.Append("\\n"); break;
                    case '\r': aSb.Append("\\r"); break;
                    case '\t': aSb.Append("\\t"); break;
                    case '\b': aSb.Append("\\b"); break;
                    case '\f': aSb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            aSb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            aSb.Append(c);
                        break;
                }
            }
            aSb.Append('"');
        }

        public static implicit operator JSONNode(string aValue)
        {
            return new JSONData(aValue);
        }

        public static implicit operator string(JSONNode aNode)
        {
            return aNode == null ? null : aNode.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
            if (ReferenceEquals(b, null))
                return aNull;
            JSONNode bNode = b as JSONNode;
            if (!ReferenceEquals(bNode, null) && bNode.IsNullLike)
                return aNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
