/// <summary>
/// Scrambles data in place and returns it. Each byte is XORed with key[1], the previous input byte
/// plus 3, and a mask byte from an LCG stepped every second byte. The key needs at least three
/// bytes.
/// </summary>
internal static class StreamCipher
{
	public static byte[] ScrambleBytes(byte[] key, byte[] data)
	{
		byte keyByte = key[1];
		int length = data.Length;
		byte previous = (byte)(length + 11 ^ keyByte + 7);
		uint seed = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
		ushort random = 0;
		for (int i = 0; i < length; i++)
		{
			if ((i & 1) == 0)
			{
				seed = seed * 214013U + 2531011U;
				random = (ushort)(seed >> 16);
			}
			byte mask = (byte)random;
			random >>= 8;
			byte value = data[i];
			data[i] = (byte)(value ^ keyByte ^ (previous + 3) ^ mask);
			previous = value;
		}
		return data;
	}
}
