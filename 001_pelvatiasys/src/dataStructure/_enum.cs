using System;

namespace pelvatia.sys.dataStructure
{
	public static class _enum
	{
		/// <summary>
		/// The largest value of the enum as an int, or emptyValue when it has no members.
		/// </summary>
		public static int getMaxValue(Type enumType, int emptyValue)
		{
			int max = emptyValue;
			bool found = false;
			foreach (object value in Enum.GetValues(enumType))
			{
				int v = Convert.ToInt32(value);
				if (!found || v > max)
					max = v;
				found = true;
			}
			return max;
		}

		/// <summary>
		/// Returns the first member of the enum whose slot in table is missing or still holds
		/// emptyValue, else notFound.
		/// </summary>
		public static int checkEnum<T>(Type enumType, T[] table, T emptyValue, int notFound)
		{
			foreach (object value in Enum.GetValues(enumType))
			{
				int v = Convert.ToInt32(value);
				if (v < 0 || v >= table.Length || Equals(table[v], emptyValue))
					return v;
			}
			return notFound;
		}
	}
}
