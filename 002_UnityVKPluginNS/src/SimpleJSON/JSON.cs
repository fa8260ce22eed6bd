/*
 * Parses JSON text into SimpleJSON node trees by recursive descent. Parse skips whitespace, has a
 * private Reader read exactly one value, and then requires that nothing but whitespace follows.
 * Reader holds the text and a single cursor, mPos, which each read method moves past what it
 * consumed. ReadValue looks at the next character and hands off to the object, array, string,
 * literal or number reader; the object and array readers call back into ReadValue one level
 * deeper. Numbers are kept as their source text, tagged as integral or double.
 */
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Reads JSON text into JSONNode trees (a recursive-descent parser). Invalid text throws a
    /// FormatException naming the position.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null)
                throw new ArgumentNullException("aJSON");
            Reader reader = new Reader(aJSON);
            reader.SkipSpace();
            // Depth 0 is the top-level value; each object or array entered adds one level.
            JSONNode result = reader.ReadValue(0);
            reader.SkipSpace();
            // Trailing text is rejected rather than ignored: for "1 2" the number reads "1", and
            // the "2" left over triggers this error.
            if (!reader.AtEnd)
                throw reader.Error("unexpected text after the value");
            return result;
        }

        private class Reader
        {
            /// <summary>
            /// ReadValue refuses a value nested more than 512 levels below the top one, which
            /// bounds the recursion through ReadObject and ReadArray.
            /// </summary>
            private const int MAX_DEPTH = 512;
            private readonly string mText;
            /// <summary>
            /// Index of the next unread character; callers skip whitespace before each read, so a
            /// reader starts on the first character of what it reads.
            /// </summary>
            private int mPos;

            public Reader(string aText)
            {
                mText = aText;
                // A leading byte order mark is not part of the value.
                if (mText.Length > 0 && mText[0] == '\uFEFF')
                    mPos = 1;
            }

            public bool AtEnd
            {
                get { return mPos >= mText.Length; }
            }

            public FormatException Error(string aWhat)
            {
                // The reported position is the cursor when Error is called, which in ReadObject
                // and ReadArray is already one past the bad separator.
                return new FormatException("JSON parse error at " + mPos + ": " + aWhat);
            }

            /// <summary>
            /// Only space, tab, line feed and carriage return are skipped; any other character
            /// stops the skip and is left to the caller.
            /// </summary>
            public void SkipSpace()
            {
                while (mPos < mText.Length)
                {
                    char c = mText[mPos];
                    if (c == ' ' || c == '\t' || c == '\n' || c == '\r')
                        mPos++;
                    else
                        break;
                }
            }

            public JSONNode ReadValue(int aDepth)
            {
                if (aDepth > MAX_DEPTH)
                    throw Error("nesting too deep");
                if (AtEnd)
                    throw Error("value expected");
                char c = mText[mPos];
                switch (c)
                {
                    case '{': return ReadObject(aDepth);
                    case '[': return ReadArray(aDepth);
                    case '"': return new JSONData(ReadString());
                    // The first letter picks the literal and ReadWord then requires the whole
                    // word, so "tru" throws, while letters after the word, as in "truex", are left
                    // for the caller to reject.
                    case 't': ReadWord("true"); return new JSONData("true", JSONBinaryTag.BoolValue, false);
                    case 'f': ReadWord("false"); return new JSONData("false", JSONBinaryTag.BoolValue, false);
                    // The literal null gives the node from JSONData.CreateNull, not a C# null.
                    case 'n': ReadWord("null"); return JSONData.CreateNull();
                }
                // A leading '+' or '.' does not start a number and falls through to the error
                // below.
                if (c == '-' || (c >= '0' && c <= '9'))
                    return ReadNumber();
                throw Error("unexpected character '" + c + "'");
            }

            private JSONClass ReadObject(int aDepth)
            {
                JSONClass obj = new JSONClass();
                mPos++; // {
                SkipSpace();
                // The empty object is handled before the loop because the loop requires a key, so
                // a trailing comma as in {"a":1,} fails with "key expected".
                if (!AtEnd && mText[mPos] == '}')
                {
                    mPos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace();
                    if (AtEnd || mText[mPos] != '"')
                        throw Error("key expected");
                    string key = ReadString();
                    SkipSpace();
                    Expect(':');
                    SkipSpace();
                    obj.Add(key, ReadValue(aDepth + 1));
                    SkipSpace();
                    if (AtEnd)
                        throw Error("'}' expected");
                    // The separator is consumed before it is checked, so mPos moves past it
                    // whether or not it is valid.
                    char c = mText[mPos++];
                    if (c == '}')
                        return obj;
                    if (c != ',')
                        throw Error("',' or '}' expected");
                }
            }

            private JSONArray ReadArray(int aDepth)
            {
                JSONArray array = new JSONArray();
                mPos++; // [
                SkipSpace();
                // An empty array is handled here; a trailing comma as in [1,] makes ReadValue
                // throw on the ']'.
                if (!AtEnd && mText[mPos] == ']')
                {
                    mPos++;
                    return array;
                }
                while (true)
                {
                    SkipSpace();
                    array.Add(ReadValue(aDepth + 1));
                    SkipSpace();
                    if (AtEnd)
                        throw Error("']' expected");
                    char c = mText[mPos++];
                    if (c == ']')
                        return array;
                    if (c != ',')
                        throw Error("',' or ']' expected");
                }
            }

            private void Expect(char aChar)
            {
                if (AtEnd || mText[mPos] != aChar)
                    throw Error("'" + aChar + "' expected");
                mPos++;
            }

            private void ReadWord(string aWord)
            {
                if (string.CompareOrdinal(mText, mPos, aWord, 0, aWord.Length) != 0)
                    throw Error("'" + aWord + "' expected");
                mPos += aWord.Length;
            }

            private string ReadString()
            {
                mPos++; // opening quote
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    if (AtEnd)
                        throw Error("unterminated string");
                    char c = mText[mPos++];
                    if (c == '"')
                        return sb.ToString();
                    // Raw characters, including line breaks, are copied as they are; only a
                    // backslash starts an escape.
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (AtEnd)
                        throw Error("unterminated escape");
                    char e = mText[mPos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (mPos + 4 > mText.Length || !int.TryParse(mText.Substring(mPos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                                throw Error("bad \\u escape");
                            sb.Append((char)code);
                            mPos += 4;
                            break;
                        default:
                            throw Error("bad escape '\\" + e + "'");
                    }
                }
            }

            private JSONData ReadNumber()
            {
                int start = mPos;
                bool integral = true;
                if (mText[mPos] == '-')
                    mPos++;
                // At least one digit is required, and leading zeros such as 007 are accepted.
                int digits = SkipDigits();
                if (digits == 0)
                    throw Error("digit expected");
                // A '.' must be followed by a digit, so "1." throws.
                if (!AtEnd && mText[mPos] == '.')
                {
                    integral = false;
                    mPos++;
                    if (SkipDigits() == 0)
                        throw Error("digit expected after '.'");
                }
                if (!AtEnd && (mText[mPos] == 'e' || mText[mPos] == 'E'))
                {
                    integral = false;
                    mPos++;
                    if (!AtEnd && (mText[mPos] == '+' || mText[mPos] == '-'))
                        mPos++;
                    if (SkipDigits() == 0)
                        throw Error("digit expected in exponent");
                }
                // The text is stored unconverted, e.g. "42" tagged IntValue and "-1.5e3" tagged
                // DoubleValue.
                string text = mText.Substring(start, mPos - start);
                return new JSONData(text, integral ? JSONBinaryTag.IntValue : JSONBinaryTag.DoubleValue, false);
            }

            /// <summary>
            /// Returns how many ASCII digits were skipped; callers treat zero as a missing digit.
            /// </summary>
            private int SkipDigits()
            {
                int count = 0;
                while (!AtEnd && mText[mPos] >= '0' && mText[mPos] <= '9')
                {
                    mPos++;
                    count++;
                }
                return count;
            }
        }
    }
}
