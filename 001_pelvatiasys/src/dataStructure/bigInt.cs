using System.Collections.Generic;

namespace pelvatia.sys.dataStructure
{
	/// <summary>
	/// An unsigned integer of any size, kept as 64-bit words, lowest word first.
	/// </summary>
	public class bigInt
	{
		readonly List<ulong> words = new List<ulong>();

		/// <summary>
		/// The words without high zero words; zero has none.
		/// </summary>
		public ulong[] data
		{
			get
			{
				int count = words.Count;
				while (count > 0 && words[count - 1] == 0UL)
				{
					count--;
				}
				return words.GetRange(0, count).ToArray();
			}
		}

		public bigInt shiftLeft(long bits)
		{
			if (bits <= 0 || words.Count == 0)
				return this;
			for (int i = (int)(bits >> 6); i > 0; i--)
			{
				words.Insert(0, 0UL);
			}
			int shift = (int)(bits & 63);
			if (shift != 0)
			{
				ulong carry = 0UL;
				for (int i = 0; i < words.Count; i++)
				{
					ulong word = words[i];
					words[i] = (word << shift) | carry;
					carry = word >> (64 - shift);
				}
				if (carry != 0UL)
					words.Add(carry);
			}
			return this;
		}

		public bigInt add(ulong value)
		{
			for (int i = 0; value != 0UL; i++)
			{
				if (i == words.Count)
					words.Add(0UL);
				ulong sum = words[i] + value;
				value = sum < value ? 1UL : 0UL;
				words[i] = sum;
			}
			return this;
		}
	}
}
