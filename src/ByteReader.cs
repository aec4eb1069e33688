using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Helper class that makes it easy to read binary data.
/// Keep in mind that this class assumes that the data was saved little-endian.
/// </summary>

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	/// <summary>
	/// Byte reader using the specified byte array as the data source. Assumes little-endian.
	/// </summary>

	public ByteReader (byte[] bytes) { mBuffer = bytes; }

	/// <summary>
	/// Byte reader using the bytes of the specified text asset as the data source.
	/// </summary>

	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }

	/// <summary>
	/// Whether the buffer is readable.
	/// </summary>

	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	/// <summary>
	/// Convert a range of the byte buffer to a UTF8 string.
	/// </summary>

	static string ReadLine (byte[] buffer, int start, int count)
	{
		return Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Read a single line from the buffer.
	/// </summary>

	public string ReadLine ()
	{
		int max = mBuffer.Length;

		while (mOffset < max && mBuffer[mOffset] < 32)
			++mOffset;

		int end = mOffset;
		if (end >= max)
		{
			mOffset = max;
			return null;
		}

		for (; ; )
		{
			if (end < max)
			{
				int ch = mBuffer[end++];
				if (ch == '\n' || ch == '\r') break;
			}
			else
			{
				++end;
				break;
			}
		}
		string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
		mOffset = end;
		return line;
	}

	/// <summary>
	/// Read a dictionary of key = value pairs from the buffer.
	/// </summary>

	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };

		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;
			if (line.StartsWith("//")) continue;

			string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);
			if (split.Length != 2) continue;

			string key = split[0].Trim();
			string val = split[1].Trim().Replace("\\n", "\n");
			dict[key] = val;
		}
		return dict;
	}
}
