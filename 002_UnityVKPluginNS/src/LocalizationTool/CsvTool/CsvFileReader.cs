using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LocalizationTool.CsvTool
{
	/// <summary>
	/// Reads CSV rows from a stream. A field in quotes may hold delimiters, line breaks and
	/// doubled quotes ("" for one quote). What an empty line gives is set by EmptyLineBehavior.
	/// </summary>
	public class CsvFileReader : CsvFileCommon, IDisposable
	{
		private StreamReader mReader;
		private EmptyLineBehavior mEmptyLineBehavior;
		private string mLine;
		private int mPos;

		public CsvFileReader(Stream stream, EmptyLineBehavior emptyLineBehavior)
		{
			mReader = new StreamReader(stream);
			mEmptyLineBehavior = emptyLineBehavior;
		}

		/// <summary>Fills columns with the next row; false at the end of the file.</summary>
		public bool ReadRow(List<string> columns)
		{
			columns.Clear();
			while (true)
			{
				mLine = mReader.ReadLine();
				mPos = 0;
				if (mLine == null)
					return false;
				if (mLine.Length > 0)
					break;
				switch (mEmptyLineBehavior)
				{
					case EmptyLineBehavior.NoColumns:
						return true;
					case EmptyLineBehavior.EmptyColumn:
						columns.Add(string.Empty);
						return true;
					case EmptyLineBehavior.EndOfFile:
						return false;
				}
				// Ignore: read on.
			}

			while (true)
			{
				columns.Add(mPos < mLine.Length && mLine[mPos] == Quote ? ReadQuoted() : ReadPlain());
				if (mPos >= mLine.Length)
					return true;
				mPos++; // the delimiter
				if (mPos >= mLine.Length)
				{
					// A delimiter at the end of the line ends an empty last column.
					columns.Add(string.Empty);
					return true;
				}
			}
		}

		private string ReadPlain()
		{
			int start = mPos;
			int end = mLine.IndexOf(Delimiter, mPos);
			mPos = end < 0 ? mLine.Length : end;
			return mLine.Substring(start, mPos - start);
		}

		private string ReadQuoted()
		{
			StringBuilder sb = new StringBuilder();
			mPos++; // opening quote
			while (true)
			{
				if (mPos >= mLine.Length)
				{
					// The quoted field goes on in the next line.
					string next = mReader.ReadLine();
					if (next == null)
						return sb.ToString();
					sb.Append('\n');
					mLine = next;
					mPos = 0;
					continue;
				}
				char c = mLine[mPos];
				if (c == Quote)
				{
					if (mPos + 1 < mLine.Length && mLine[mPos + 1] == Quote)
					{
						sb.Append(Quote);
						mPos += 2;
						continue;
					}
					mPos++; // closing quote
					// Text between the closing quote and the delimiter is kept as it is.
					int end = mLine.IndexOf(Delimiter, mPos);
					int stop = end < 0 ? mLine.Length : end;
					sb.Append(mLine, mPos, stop - mPos);
					mPos = stop;
					return sb.ToString();
				}
				sb.Append(c);
				mPos++;
			}
		}

		public void Dispose()
		{
			if (mReader != null)
			{
				mReader.Dispose();
				mReader = null;
			}
		}
	}
}
