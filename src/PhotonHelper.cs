using System;

public static class PhotonHelper {

	/// <summary>
	/// Arrays of ints that arrive as object[] of boxed numbers.
	/// </summary>
	public static int[] CastToIntArray(object[] array) {
		int[] result = new int[array.Length];
		for (int i = 0; i < array.Length; i++) {
			result[i] = Convert.ToInt32(array[i]);
		}
		return result;
	}
}
