/*
 * Copies elements start through end, inclusive, into a new array of length count, which defaults
 * to end - start + 1.
 */
using UnityEngine;

public static class ArrayExtensions
{
	public static T[] Slice<T>(this T[] source, int start, int end, int count = 0)
	{
        if (count <= 0)
        {
            count = end - start + 1;
        }

		if (count <= 0)
        {
            return null;
        }

        T[] res = new T[count];

        for (int i = start; i <= end; ++i)
			res[i - start] = source[i];

		return res;
	}
}
