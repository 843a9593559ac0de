/*
 * Provides copy-based array operations (remove, shift, push) and conversion of an ArrayList into a
 * typed array.
 */
using System;
using System.Collections;
using System.Linq;

public static class ArrayHelper {
	public static T[] RemoveAt<T> (this T[] source, int index, int count = 1) {
		// The result is count elements shorter; e.g. length 5, index 1, count 2 yields elements 0,
		// 3 and 4.
		T[] dest = new T[source.Length - count];
		if (index > 0)
			Array.Copy(source, 0, dest, 0, index);

		if (index < source.Length - 1)
			Array.Copy(source, index + count, dest, index, source.Length - index - count);

		return dest;
	}

	public static T[] Shift<T>(this T[] source) {
		// An empty array is returned as is, not copied.
		if (source.Length > 0)
			return source.RemoveAt<T>(0);
		else
			return source;
	}

	public static T[] Push<T>(this T[] source, T new_element) {
		T[] dest = new T[source.Length + 1];

		Array.Copy(source, 0, dest, 0, source.Length);
		dest[source.Length] = new_element;

		return dest;
	}

	public static T[] ConvertArray<T>(this ArrayList items) {
		if (items != null)
			return items.Cast<object>().Select(x => (x == null) ? default(T) : (T)Convert.ChangeType(x, typeof(T))).ToArray();
		return null;
	}
}
