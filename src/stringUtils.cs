/*
 * Converts between strings and their raw UTF-16 code units, two bytes per char: "abc" gives 6
 * bytes, and GetString(bytes, 6) rebuilds it.
 */
using UnityEngine;

public class StringUtils
{
	public StringUtils ()
	{
	
	}
	
	public static byte[] GetBytes (string str)
	{
		byte[] bytes = new byte[str.Length * sizeof(char)];
		System.Buffer.BlockCopy (str.ToCharArray (), 0, bytes, 0, bytes.Length);
		return bytes;
	}
	
	public static string GetString (byte[] bytes, int length)
	{
		char[] chars = new char[length / sizeof(char)];
		System.Buffer.BlockCopy (bytes, 0, chars, 0, length);
		return new string (chars);
	}
}
