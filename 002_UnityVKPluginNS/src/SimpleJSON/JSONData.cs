/*
 * Holds a scalar JSON value as text, plus a tag and a null flag. The typed setters store
 * invariant-culture text together with a tag, and the typed getters come from the base class
 * parsing that text back. WriteTo chooses the output form: the null flag writes null, the Value
 * tag writes an escaped quoted string, and any other tag writes the text bare. The containers use
 * CreateNull whenever they are given a null reference.
 */
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A single JSON value: a string, a number, true/false or null. The text is kept as it was
    /// read or given; the tag says how it is written back (quoted only for strings).
    /// </summary>
    public class JSONData : JSONNode
    {
        private string mValue;
        private JSONBinaryTag mTag;
        private bool mIsNull;

        public JSONData(string aValue)
        {
            mTag = JSONBinaryTag.Value;
            // A null string writes as null, but its Value reads "".
            mIsNull = aValue == null;
            mValue = aValue ?? string.Empty;
        }

        public JSONData(int aValue)
        {
            // This goes through the AsInt setter, so new JSONData(5) holds "5" tagged IntValue and
            // is written unquoted.
            AsInt = aValue;
        }

        public JSONData(float aValue)
        {
            AsFloat = aValue;
        }

        public JSONData(bool aValue)
        {
            AsBool = aValue;
        }

        internal JSONData(string aRawText, JSONBinaryTag aTag, bool aIsNull)
        {
            mValue = aRawText;
            mTag = aTag;
            mIsNull = aIsNull;
        }

        internal static JSONData CreateNull()
        {
            // Unlike new JSONData(null), this node's Value reads "null", while it still writes and
            // compares as null.
            return new JSONData("null", JSONBinaryTag.Value, true);
        }

        /// <summary>Number text written back as it is.</summary>
        internal static JSONData CreateNumber(string aText)
        {
            return new JSONData(aText, JSONBinaryTag.DoubleValue, false);
        }

        /// <summary>
        /// The base == operator uses this, so a null-literal node compares equal to null.
        /// </summary>
        internal override bool IsNullLike
        {
            get { return mIsNull; }
        }

        public override string Value
        {
            get { return mValue; }
            set
            {
                // Assigning text always makes a quoted string: Value = "42" writes "42" with
                // quotes, not the number 42.
                mValue = value ?? string.Empty;
                mTag = JSONBinaryTag.Value;
                mIsNull = value == null;
            }
        }

        public override int AsInt
        {
            get { return base.AsInt; }
            set { Set(value.ToString(CultureInfo.InvariantCulture), JSONBinaryTag.IntValue); }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            // JSON has no literal for NaN or infinity, so they become "0". Other values use
            // round-trip formatting, so 0.1f is stored as "0.1".
            set { Set(float.IsNaN(value) || float.IsInfinity(value) ? "0" : value.ToString("R", CultureInfo.InvariantCulture), JSONBinaryTag.FloatValue); }
        }

        public override bool AsBool
        {
            get { return base.AsBool; }
            set { Set(value ? "true" : "false", JSONBinaryTag.BoolValue); }
        }

        /// <summary>The literal null reads as an empty array, like a missing key.</summary>
        public override JSONArray AsArray
        {
            // A non-null scalar gives null here; the null literal gives a fresh empty container
            // that is not attached to any parent.
            get { return mIsNull ? new JSONArray() : null; }
        }

        public override JSONClass AsObject
        {
            get { return mIsNull ? new JSONClass() : null; }
        }

        private void Set(string aText, JSONBinaryTag aTag)
        {
            mValue = aText;
            mTag = aTag;
            mIsNull = false;
        }

        internal override void WriteTo(StringBuilder aSb, string aIndent)
        {
            // The null flag is checked before the tag, so a null-flagged node never writes its
            // text.
            if (mIsNull)
                aSb.Append("null");
            else if (mTag == JSONBinaryTag.Value)
                WriteString(aSb, mValue);
            else
                aSb.Append(mValue);
        }
    }
}
