/// <summary>
/// Computes a 32-bit one-at-a-time hash over a byte array, a string or a StringBuilder, with
/// identical mixing in all three overloads. The string forms add UTF-16 char values, so they match
/// the byte form only when every char is below 256. Empty input hashes to 0, uint arithmetic wraps
/// silently, and a negative length means the whole array.
/// </summary>
public static class JenkinsHash
{
	public static uint Generate(byte[] data, int length = -1)
	{
		uint hash = 0;
		if(length < 0){length = data.Length;};
		
		for(int i = 0; i < length; ++i)
		{
			hash += data[i];
			hash += (hash << 10);
			hash ^= (hash >> 6);
		}
		hash += (hash << 3);
		hash ^= (hash >> 11);
		hash += (hash << 15);
		return hash;
	}

	public static uint Generate( string str )
	{
		uint hash = 0;

		for ( int i = 0; i < str.Length; ++i )
		{
			hash += str[i];
			hash += ( hash << 10 );
			hash ^= ( hash >> 6 );
		}
		hash += ( hash << 3 );
		hash ^= ( hash >> 11 );
		hash += ( hash << 15 );
		return hash;
	}

	public static uint Generate(System.Text.StringBuilder sb)
	{
		uint hash = 0;

		for (int i = 0; i < sb.Length; ++i)
		{
			hash += sb[i];
			hash += (hash << 10);
			hash ^= (hash >> 6);
		}
		hash += (hash << 3);
		hash ^= (hash >> 11);
		hash += (hash << 15);
		return hash;
	}
}
