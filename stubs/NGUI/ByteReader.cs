// Stand-in for NGUI's ByteReader: reads a text asset row by row as CSV. Fields are split at commas;
// a field in double quotes may hold commas, newlines and doubled quotes ("" for one ").
using UnityEngine;

public class ByteReader
{
	readonly string mText;
	int mPos;
	// One list per reader, refilled in place by every ReadCSV call.
	readonly BetterList<string> mRow = new BetterList<string>();

	public ByteReader(TextAsset asset)
	{
		mText = asset == null ? "" : asset.text;
		if (mText.Length > 0 && mText[0] == '\uFEFF') mPos = 1;
	}

	/// <summary>
	/// The fields of the next row, or null at the end of the text (the shared row list is then left
	/// empty). An empty line gives one empty field.
	/// </summary>
	public BetterList<string> ReadCSV()
	{
		mRow.Clear();
		if (mPos >= mText.Length) return null;

		System.Text.StringBuilder field = new System.Text.StringBuilder();
		bool quoted = false;
		while (mPos < mText.Length)
		{
			char c = mText[mPos++];
			if (quoted)
			{
				if (c == '"')
				{
					if (mPos < mText.Length && mText[mPos] == '"') { field.Append('"'); mPos++; }
					else quoted = false;
				}
				else if (c == '\r' && mPos < mText.Length && mText[mPos] == '\n') { }
				else field.Append(c);
			}
			else if (c == '"' && field.Length == 0) quoted = true;
			else if (c == ',') { mRow.Add(field.ToString()); field.Clear(); }
			else if (c == '\n') break;
			else if (c != '\r') field.Append(c);
		}
		mRow.Add(field.ToString());
		return mRow;
	}
}
