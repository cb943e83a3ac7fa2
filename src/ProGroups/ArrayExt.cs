/*
 * Array helpers that build a new array and assign it back through ref. The caller's variable then
 * points at the new copy, while other references still hold the old array.
 */
using System;
using System.Linq;

namespace ProGroups {
	internal static class ArrayExt
	{
		public static void Add<T>(ref T[] array, T val)
		{
			T[]		val_array = new T[array.Length+1];

			Array.Copy(array, val_array, array.Length);
			val_array[array.Length] = val;

			array = val_array;
		}

		public static void AddRange<T>(ref T[] array, T[] values)
		{
			T[] val_array = new T[array.Length + values.Length];

			Array.Copy(array, val_array, array.Length);
			Array.Copy(values, 0, val_array, array.Length, values.Length);

			array = val_array;
		}

		public static void Remove<T>(ref T[] array, T value) {
			// Removes every element equal to value, not just the first. Equals is called on value
			// itself.
			array = array.Where(x => !value.Equals(x)).ToArray();
		}
		
		public static void Remove<T>(ref T[] array, T[] values) {
			array = array.Where(x => !values.Contains(x)).ToArray();
		}

		public static void RemoveAt<T>(ref T[] array, int index)
		{
			// Later elements shift down by one, so removing index 1 from [a,b,c] gives [a,c]. An
			// index outside the array throws.
			T[] val_array = new T[array.Length-1];

			for(int i = 0; i < array.Length; i++)
				if(i != index)
					val_array[i>index?i-1:i] = array[i];

			array = val_array;
		}
	}
}
