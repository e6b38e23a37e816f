using System.Text;

namespace pelvatia.sys
{
	/// <summary>
	/// Encodings shared by the library's text helpers.
	/// </summary>
	public static class pub
	{
		public static readonly Encoding defaultEncoding = Encoding.UTF8;
		public static readonly Encoding gb2312 = Encoding.GetEncoding("gb2312");
	}
}
