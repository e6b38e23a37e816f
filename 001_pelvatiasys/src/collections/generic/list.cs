using System.Collections.Generic;

namespace pelvatia.sys.collections.generic
{
	public static class list
	{
		/// <summary>
		/// Inserts the text after the items of the same length, keeping the list ordered by length:
		/// longest first, or shortest first when ascending is true.
		/// </summary>
		public static void insertAsLength(List<string> items, string text, bool ascending)
		{
			int i = 0;
			while (i < items.Count && (ascending ? items[i].Length <= text.Length : items[i].Length >= text.Length))
			{
				i++;
			}
			items.Insert(i, text);
		}
	}
}
