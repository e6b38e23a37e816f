/*
 * Static string helpers: escaping or blanking characters for JavaScript string literals, HTML and
 * regular expressions; taking the host or directory part of a URL; padding, counting and locating
 * substrings; testing and converting digit and binary strings; re-joining separated numbers;
 * writing 64-bit words as text of 6-bit characters and reading it back; folding text bytes into a
 * short string of 5-bit characters; finding the longest common substring; and re-encoding text
 * between UTF-8 and pub.gb2312. Most methods stand alone: the word encoders build on the
 * single-word char64ToString, and maxSubstring starts findMaxSubstring, which then calls itself on
 * pieces of its inputs. The only shared state is the lookup tables chars64 and chars32, filled
 * once by the static constructor and only read afterwards by the encoders.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using pelvatia.sys.collections.generic;

namespace pelvatia.sys.dataStructure
{
    public static class _string
    {
        /// <summary>
        /// One-character strings, where the entry at index n is the character for the 6-bit value
        /// n; char64ToString appends them, so no char-to-string conversion is needed per group.
        /// </summary>
        static readonly string[] chars64 = null;
        /// <summary>
        /// A character's position in this alphabet is its 6-bit value, both for writing (through
        /// chars64) and for reading back in toChar64. Value 0 is the space, so zero groups print as
        /// spaces, which lets the encoders pad with PadRight and drop trailing zero groups with
        /// TrimEnd.
        /// </summary>
        public const string character64 = " 0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";
        /// <summary>
        /// Indexed by a 5-bit value in toChar32 and filled from a local alphabet in the static
        /// constructor, so unlike chars64 its characters are not exposed as a constant.
        /// </summary>
        static readonly string[] chars32 = null;
        
        /// <summary>
        /// Runs once before the class is first used, so both readonly tables are filled before any
        /// encoder reads them. Each loop fills every slot; the backward order has no effect on the
        /// result.
        /// </summary>
        static _string()
        {
            chars64 = new string[character64.Length];
            for (int i = character64.Length - 1; i >= 0; i--)
            {
                chars64[i] = character64[i].ToString();
            }
            string character32 = " 234789JKTYFHDGQXVCRBMNPaefhijkdmntyrsuvz";
            chars32 = new string[character32.Length];
            for (int i = character32.Length - 1; i >= 0; i--)
            {
                chars32[i] = character32[i].ToString();
            }
        }
        /// <summary>
        /// Escapes text for a single-quoted JavaScript literal. Backslashes are doubled before
        /// quotes are escaped, since otherwise the backslash added before each quote would be
        /// doubled too: It's becomes It\'s, and a\b becomes a\\b. Null and empty input come back
        /// unchanged; jsDoubleQuote does the same for double quotes.
        /// </summary>
        public static string jsSingleQuote(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace("\\", "\\\\").Replace("'", "\\'");
            }
            return jsString;
        }
        public static string jsDoubleQuote(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace("\\", "\\\\").Replace("\"", "\\\"");
            }
            return jsString;
        }
        /// <summary>
        /// Removes characters instead of escaping them: NUL, backslash and the single quote each
        /// become a space, so the result keeps the input's length. For example a'b\c becomes a b c.
        /// jsDoubleQuoteFilter does the same with the double quote.
        /// </summary>
        public static string jsSingleQuoteFilter(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace('\0',' ').Replace("\\", " ").Replace("'", " ");
            }
            return jsString;
        }
        public static string jsDoubleQuoteFilter(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace('\0', ' ').Replace("\\", " ").Replace("\"", " ");
            }
            return jsString;
        }
        /// <summary>
        /// Like jsSingleQuote, but also writes line breaks as escapes so the literal stays on one
        /// line. \r\n is replaced before \n; in the other order a CRLF would leave its raw carriage
        /// return in place. A lone \r is not changed. jsDoubleQuoteNewline follows the same order.
        /// </summary>
        public static string jsSingleQuoteNewline(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r\n", "\\r\\n").Replace("\n", "\\n");
            }
            return jsString;
        }
        public static string jsDoubleQuoteNewline(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "\\r\\n").Replace("\n", "\\n");
            }
            return jsString;
        }
        /// <summary>
        /// Blanks NUL, backslash and line breaks for inlining in a script, leaving quotes as they
        /// are. Each CRLF becomes one space, so a\r\nb gives a b and the result can be shorter than
        /// the input; a lone \r is kept.
        /// </summary>
        public static string jsNewlineFilter(string jsString)
        {
            if (jsString != null && jsString.Length != 0)
            {
                return jsString.Replace('\0', ' ').Replace("\\", " ").Replace("\r\n", " ").Replace("\n", " ");
            }
            return jsString;
        }
        /// <summary>
        /// Null or empty input comes back unchanged. Every replacement turns one character into a
        /// longer entity, so the result is never shorter than the input.
        /// </summary>
        public static string html(string htmlString)
        {
            if (htmlString != null && htmlString.Length != 0)
            {
                // "&" must be replaced first, or the "&" in every entity added later would be
                // escaped again. Spaces become &nbsp;, so runs of spaces survive rendering.
                return htmlString.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("'", "&#39;").Replace("<", "&lt;").Replace(">", "&gt;").Replace(" ", "&nbsp;");
            }
            return htmlString;
        }
        /// <summary>
        /// Escapes a literal so it matches itself in a pattern: each of \ ^ $ . [ ] | ( ) ? * + { }
        /// gets a backslash in front, so 1+1=2 becomes 1\+1=2. Other characters, such as - or
        /// whitespace, are left as they are. Null or empty input comes back unchanged.
        /// </summary>
        public static string toRegex(string regex)
        {
            if (regex != null && regex.Length != 0)
            {
                // In the replacement, \ is a literal backslash and $& is the whole match, so each
                // metacharacter is written back with a backslash before it. A new Regex is built
                // on every call.
                return new Regex(@"(\\|\^|\$|\.|\[|\]|\||\(|\)|\?|\*|\+|\{|\})").Replace(regex, @"\$&");
            }
            return regex;
        }
        public static string getDomain(string url)
        {
            string str = null;
            if (url != null && url.Length != 0)
            {
                int i = url.IndexOf("://");
                if (i != -1)
                {
                    // i += 3 moves past ://, so the search finds the first slash after the host
                    // and not one of the two in the separator.
                    int j = url.IndexOf('/', i += 3);
                    // With no slash after the host, everything after :// is kept, so text written
                    // after the host without a path, such as ?x=1, stays in the result.
                    str = (j == -1 ? url : url.Substring(0, j)).ToLower() + '/';
                }
            }
            return str;
        }
        public static string getUrlDirectory(string url)
        {
            string str = null;
            if (url != null && url.Length != 0)
            {
                int i = url.IndexOf("://");
                if (i != -1)
                {
                    int j = url.IndexOf('/', i += 3);
                    str = j == -1 ? url.ToLower() : url.Substring(0, j).ToLower() + url.Substring(j, url.LastIndexOf('/') - j);
                    str += '/';
                }
            }
            return str;
        }
        /// <summary>
        /// Makes the string exactly length characters long: shorter input is padded on the left
        /// with fillChar, and longer input loses characters from the left. (7, 3, '0') gives 007;
        /// (12345, 3) gives 345. Null counts as empty.
        /// </summary>
        public static string padLeftChar(string oldString, int length, char fillChar)
        {
            if (oldString == null)
            {
                oldString = string.Empty;
            }
            // length now holds how many characters are missing; zero or less means the input is
            // already long enough.
            length -= oldString.Length;
            if (length > 0)
            {
                oldString = oldString.PadLeft(oldString.Length + length, fillChar);
            }
            else
            {
                // Substring(-length) drops the surplus from the front and keeps the rightmost
                // characters. With a negative target length the surplus is larger than the string,
                // and Substring throws ArgumentOutOfRangeException.
                oldString = oldString.Substring(-length);
            }
            return oldString;
        }
        /// <summary>
        /// Counts non-overlapping occurrences of subString at or after startIndex; a startIndex
        /// below 1 searches from 0. Null input, or a subString longer than macthString, gives 0.
        /// </summary>
        public static int subCount(string macthString, string subString, int startIndex)
        {
            int num = 0;
            if (macthString != null && subString != null && macthString.Length >= subString.Length)
            {
                int i = subString.Length;
                int j = macthString.IndexOf(subString, startIndex < 1 ? 0 : startIndex);
                while (j != -1)
                {
                    num++;
                    // The next search starts after the whole match, so matches never overlap: aaaa
                    // holds aa twice, not three times.
                    j = macthString.IndexOf(subString, j + i);
                }
            }
            return num;
        }
        /// <summary>
        /// Counts every occurrence of macthChar at or after startIndex. There is no null check, so
        /// macthString must not be null.
        /// </summary>
        public static int subCount(string macthString, char macthChar, int startIndex)
        {
            int num = 0;
            for (int i = macthString.IndexOf(macthChar, startIndex); i != -1; i = macthString.IndexOf(macthChar, i + 1))
            {
                num++;
            }
            return num;
        }
        /// <summary>
        /// Looks for the parts in order, each after the end of the one before, and returns where
        /// the last part starts, or -1 if any part is missing. For a=1;b=2 with parts b and =, b is
        /// found at 4, then = is searched from 5 and found at 5, so 5 is returned. A startIndex
        /// below 1 searches from 0.
        /// </summary>
        public static int indexOf(string macthString, string[] subString, int startIndex)
        {
            int num = -1;
            if (macthString != null && macthString.Length != 0 && subString != null && subString.Length != 0)
            {
                int len = subString.Length;
                num = startIndex < 1 ? macthString.IndexOf(subString[0]) : macthString.IndexOf(subString[0], startIndex);
                for (int i = 1; i < len && num != -1; i++)
                {
                    // Searching from the end of the previous part's match keeps the parts from
                    // overlapping.
                    num = macthString.IndexOf(subString[i], num + subString[i - 1].Length);
                }
            }
            return num;
        }
        /// <summary>
        /// Returns the smallest index at or after startIndex where any of chars occurs, or -1 if
        /// none does. For a,b;c with ';' and ',' from 0, ';' is at 3 and ',' at 1, so 1 is
        /// returned. The first entry is searched from 0 when startIndex is below 1; the others are
        /// always searched from startIndex.
        /// </summary>
        public static int nearIndexOf(string macthString, char[] chars, int startIndex)
        {
            int num = -1;
            if (macthString != null && macthString.Length != 0 && chars != null && chars.Length != 0)
            {
                num = startIndex < 1 ? macthString.IndexOf(chars[0]) : macthString.IndexOf(chars[0], startIndex);
                // A hit at startIndex itself cannot be beaten, so the loop stops early once num
                // equals it. The rest of the array is scanned from the end down to index 1.
                for (int i = chars.Length - 1; i > 0 && num != startIndex; i--)
                {
                    int tempIndex;
                    if ((tempIndex = macthString.IndexOf(chars[i], startIndex)) != -1)
                    {
                        if (num == -1 || tempIndex < num)
                        {
                            num = tempIndex;
                        }
                    }
                }
            }
            return num;
        }
        /// <summary>
        /// The same nearest-match search over substrings: returns the smallest start index of any
        /// entry at or after startIndex, or -1. Here only a negative startIndex makes the first
        /// entry search from 0.
        /// </summary>
        public static int nearIndexOf(string macthString, string[] subString, int startIndex)
        {
            int num = -1;
            if (macthString != null && macthString.Length != 0 && subString != null && subString.Length != 0)
            {
                num = startIndex < 0 ? macthString.IndexOf(subString[0]) : macthString.IndexOf(subString[0], startIndex);
                for (int i = subString.Length - 1; i > 0 && num != startIndex; i--)
                {
                    int tempIndex = macthString.IndexOf(subString[i], startIndex);
                    if (tempIndex != -1 && (num == -1 || tempIndex < num))
                    {
                        num = tempIndex;
                    }
                }
            }
            return num;
        }
        /// <summary>
        /// True only for non-empty text made of the digits 0 to 9: 123 passes, while 12a, -1 and
        /// the empty string fail. No sign, separator or space is allowed.
        /// </summary>
        public static bool isNumber(string numberString)
        {
            bool flag = numberString != null && numberString.Length != 0;
            if (flag)
            {
                byte[] ns = Encoding.Default.GetBytes(numberString);
                // The byte count from Encoding.Default must equal the character count, so text
                // that encodes any character as more than one byte is rejected before each byte is
                // compared with the codes 48 to 57.
                if (flag = ns.Length == numberString.Length)
                {
                    for (int i = numberString.Length - 1; flag && i >= 0; i--)
                    {
                        flag = ns[i] >= 48 && ns[i] <= 57;
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Reads a string of 0 and 1 as a base-2 number, most significant digit first: 101 gives 1,
        /// then 2, then 4 + 1 = 5. Null, empty, or any other character gives 0, the same as the
        /// input 0, so isBinary is needed to tell them apart.
        /// </summary>
        public static long binaryToNumber(string binaryString)
        {
            long num = 0L;
            if (binaryString != null && binaryString.Length != 0)
            {
                byte[] ns = Encoding.Default.GetBytes(binaryString);
                if (ns.Length == binaryString.Length)
                {
                    for (int i = 0, bsl = binaryString.Length; i < bsl; i++)
                    {
                        if (ns[i] == 48 || ns[i] == 49)
                        {
                            // Each step doubles the total and adds the digit. Beyond 64 digits the
                            // earliest bits are shifted out, and a 1 landing in bit 63 makes the
                            // result negative.
                            num = (num << 1) + (ns[i] - 48);
                        }
                        else
                        {
                            // A character other than 0 or 1 discards the partial value.
                            num = 0L;
                            break;
                        }
                    }
                }
            }
            return num;
        }
        /// <summary>
        /// The same test as isNumber, but only the codes of 0 and 1 pass; the empty string is not
        /// binary.
        /// </summary>
        public static bool isBinary(string binaryString)
        {
            bool flag = binaryString != null && binaryString.Length != 0;
            if (flag)
            {
                byte[] ns = Encoding.Default.GetBytes(binaryString);
                if (flag = ns.Length == binaryString.Length)
                {
                    for (int i = binaryString.Length - 1; flag && i >= 0; i--)
                    {
                        flag = ns[i] == 48 || ns[i] == 49;
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Splits oldString at splitChar, parses every part as an unsigned 64-bit number and joins
        /// the numbers again with joinString, or with nothing when joinString is null or empty.
        /// 01,2,3 with ',' and '-' gives 1-2-3, since parsing drops leading zeros. If any part
        /// fails to parse, including an empty part as in 1,,2, the result is the empty string, as
        /// it is for null or empty input.
        /// </summary>
        public static string splitJoinNumber(string oldString, char splitChar, string joinString)
        {
            bool flag = true;
            string str = string.Empty;
            if (oldString != null && oldString.Length != 0)
            {
                ulong num;
                string[] slist = oldString.Split(splitChar);
                int count = slist.Length;
                // When the first part fails, flag stays true but str is still empty, so the empty
                // string is returned all the same.
                if (UInt64.TryParse(slist[0], out num))
                {
                    if (joinString == null || joinString.Length == 0)
                    {
                        // Below 100 parts plain concatenation is used; from 100 parts up a
                        // StringBuilder avoids copying the growing string each time. Both paths
                        // give the same text. With a joinString the switch is at 50 parts.
                        if (count < 100)
                        {
                            str = num.ToString();
                            for (int i = 1; flag && i < count; i++)
                            {
                                if (flag = UInt64.TryParse(slist[i], out num))
                                {
                                    str += num;
                                }
                            }
                        }
                        else
                        {
                            StringBuilder builder = new StringBuilder(num.ToString());
                            for (int i = 1; flag && i < count; i++)
                            {
                                if (flag = UInt64.TryParse(slist[i], out num))
                                {
                                    builder.Append(num);
                                }
                            }
                            if (flag)
                            {
                                str = builder.ToString();
                            }
                        }
                    }
                    else
                    {
                        if (count < 50)
                        {
                            str = num.ToString();
                            for (int i = 1; flag && i < count; i++)
                            {
                                if (flag = UInt64.TryParse(slist[i], out num))
                                {
                                    str += joinString + num;
                                }
                            }
                        }
                        else
                        {
                            StringBuilder builder = new StringBuilder(num.ToString());
                            for (int i = 1; flag && i < count; i++)
                            {
                                if (flag = UInt64.TryParse(slist[i], out num))
                                {
                                    builder.Append(joinString).Append(num);
                                }
                            }
                            if (flag)
                            {
                                str = builder.ToString();
                            }
                        }
                    }
                }
            }
            // In the concatenation paths str may already hold the numbers before the failed part,
            // so any failure is turned into the empty string here.
            if (!flag)
            {
                return string.Empty;
            }
            return str;
        }
        /// <summary>
        /// The same as the overload above, but the separator is a string and the parts are cut out
        /// with IndexOf instead of Split. 7::08 with :: and ',' gives 7,8. Null or empty oldString
        /// or splitString gives the empty string.
        /// </summary>
        public static string splitJoinNumber(string oldString, string splitString, string joinString)
        {
            bool flag = true;
            string str = string.Empty;
            if (oldString != null && oldString.Length != 0 && splitString != null && splitString.Length != 0)
            {
                // Text shorter than the separator is returned unchanged, without being checked as
                // a number.
                if (oldString.Length < splitString.Length)
                {
                    str = oldString;
                }
                else
                {
                    ulong num;
                    int startIndex = 0;
                    // count estimates the number of parts as if each number took about 10
                    // characters plus a separator; it only chooses between concatenation and
                    // StringBuilder, and the text is the same either way.
                    int count = oldString.Length / (splitString.Length + 10);
                    if (joinString == null || joinString.Length == 0)
                    {
                        if (count < 100)
                        {
                            int splitLength = splitString.Length;
                            int splitIndex = oldString.IndexOf(splitString);
                            while (splitIndex != -1)
                            {
                                // The piece between the end of the previous separator and this one
                                // must parse; a failed piece, including an empty one from two
                                // separators in a row, stops the loop with flag false.
                                if (!(flag = UInt64.TryParse(oldString.Substring(startIndex, splitIndex - startIndex), out num)))
                                {
                                    break;
                                }
                                str += num;
                                splitIndex = oldString.IndexOf(splitString, startIndex = splitIndex + splitLength);
                            }
                            // The text after the last separator, or the whole input when there is
                            // no separator, is parsed last, so a separator at the end leaves an
                            // empty last piece that fails.
                            if (flag)
                            {
                                if (flag = UInt64.TryParse(oldString.Substring(startIndex), out num))
                                {
                                    str += num;
                                }
                            }
                        }
                        else
                        {
                            StringBuilder builder = new StringBuilder();
                            int splitLength = splitString.Length;
                            int splitIndex = oldString.IndexOf(splitString);
                            while (splitIndex != -1)
                            {
                                if (!(flag = UInt64.TryParse(oldString.Substring(startIndex, splitIndex - startIndex), out num)))
                                {
                                    break;
                                }
                                builder.Append(num);
                                splitIndex = oldString.IndexOf(splitString, startIndex = splitIndex + splitLength);
                            }
                            if (flag)
                            {
                                if (flag = UInt64.TryParse(oldString.Substring(startIndex), out num))
                                {
                                    str = builder.Append(num).ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        if (count < 50)
                        {
                            int splitLength = splitString.Length;
                            int splitIndex = oldString.IndexOf(splitString);
                            while (splitIndex != -1)
                            {
                                if (!(flag = UInt64.TryParse(oldString.Substring(startIndex, splitIndex - startIndex), out num)))
                                {
                                    break;
                                }
                                // joinString follows each number found before a separator, and the
                                // final number is added without one, so joinString appears only
                                // between numbers.
                                str = str + num + joinString;
                                splitIndex = oldString.IndexOf(splitString, startIndex = splitIndex + splitLength);
                            }
                            if (flag)
                            {
                                if (flag = UInt64.TryParse(oldString.Substring(startIndex), out num))
                                {
                                    str += num;
                                }
                            }
                        }
                        else
                        {
                            StringBuilder builder = new StringBuilder();
                            int splitLength = splitString.Length;
                            int splitIndex = oldString.IndexOf(splitString);
                            while (splitIndex != -1)
                            {
                                if (!(flag = UInt64.TryParse(oldString.Substring(startIndex, splitIndex - startIndex), out num)))
                                {
                                    break;
                                }
                                builder.Append(num).Append(joinString);
                                splitIndex = oldString.IndexOf(splitString, startIndex = splitIndex + splitLength);
                            }
                            if (flag)
                            {
                                if (flag = UInt64.TryParse(oldString.Substring(startIndex), out num))
                                {
                                    str = builder.Append(num).ToString();
                                }
                            }
                        }
                    }
                }
            }
            if (!flag)
            {
                return string.Empty;
            }
            return str;
        }
        /// <summary>
        /// Splits at splitchar and parses each part as an int, returning null if any part fails, as
        /// for 1,2,x, and for an empty string. 3,4 gives [3, 4]. oldString must not be null, since
        /// its Length is read first.
        /// </summary>
        public static int[] splitInt(string oldString, char splitchar)
        {
            int[] nums = null;
            if (oldString.Length > 0)
            {
                string[] sl = oldString.Split(splitchar);
                nums = new int[sl.Length];
                for (int i = sl.Length - 1; i >= 0; i--)
                {
                    // nums is dropped as soon as one part fails, so callers never get a partly
                    // filled array.
                    if (!int.TryParse(sl[i], out nums[i]))
                    {
                        nums = null;
                        break;
                    }
                }
            }
            return nums;
        }
        /// <summary>
        /// Encodes a 124-bit value as one string. low supplies bits 0 to 59. The next word is high
        /// shifted up by 4 with low's top 4 bits added below it. low's part is padded with zero
        /// groups to all ten, so the next word starts at the same place; zero groups at the end go.
        /// </summary>
        public static string Char64ToString(ulong high, ulong low)
        {
            // Each 6-bit group becomes one character, lowest group first. Because value 0 maps to
            // a space, the first word's text is padded with spaces to ten characters, and TrimEnd
            // removes only zero groups at the very end. low = 1 and high = 0 give the character
            // for value 1, which is 0, followed by spaces that are trimmed, so the result is 0.
            return (char64ToString(low).PadRight(10) + char64ToString((high << 4) + (low >> 60))).TrimEnd();
        }
        /// <summary>
        /// Writes the low 60 bits as up to ten characters, lowest 6-bit group first, and stops once
        /// the remaining value is zero, so high zero groups are never written and 0 gives the empty
        /// string. 65 = 1 × 64 + 1 gives groups 1 and 1, written as 00.
        /// </summary>
        public static string char64ToString(ulong value)
        {
            string text = string.Empty;

            // The mask keeps bits 0 to 59, so the top 4 bits of the word are dropped here; the
            // callers carry them into their next call.
            for (value &= 1152921504606846975UL; value > 0; value >>= 6)
            {
                // value & 63 is the lowest 6-bit group, and it is written before the higher ones.
                text += chars64[value & 63];
            }
            return text;
        }
        /// <summary>
        /// Encodes the words as one bit stream. Each call to the single-word encoder uses 60 bits,
        /// so the 4 bits left over from each word are carried into the next one. Each 60 bits are
        /// padded with zero groups to ten, and zero groups at the end go.
        /// </summary>
        public static string char64ToString(ulong[] value)
        {
            string text = string.Empty;
            // carry holds bits of earlier words not written yet and carryBits their count; both
            // are zero for the first word.
            ulong carry = 0UL;
            int carryBits = 0;
            int i = 0;
            int count = value.Length;

            while (i < count)
            {
                // The shift leaves the low carryBits bits zero and carry is below 2 to the power
                // carryBits, so the addition places carry in those bits without overlap.
                // char64ToString then keeps 60 bits, leaving the word's top carryBits + 4 bits for
                // the carry taken next.
                text += char64ToString((value[i] << carryBits) + carry).PadRight(10);
                // carryBits grows by 4 per word. carry holds the top carryBits bits of this word,
                // which were not written yet.
                carry = value[i] >> (64 - (carryBits += 4));

                // After 15 words carryBits reaches 60: carry then holds a full 60-bit group, which
                // is written at once, and the next word starts again with no carry.
                if (carryBits >= 60)
                {
                    text += char64ToString(carry).PadRight(10);
                    carryBits -= 60;
                    // Shifting by 60 empties carry, since it held exactly 60 bits.
                    carry >>= 60;
                }
                i++;
            }
            // A non-zero leftover carry is written as a final group, and TrimEnd then removes zero
            // groups at the end of the text. An empty array gives the empty string.
            return (text + ((carry == 0UL) ? string.Empty : char64ToString(carry))).TrimEnd();
        }
        /// <summary>
        /// Reads text written with character64 back into words. Characters are taken from last to
        /// first: for each, m_data.shiftLeft(6) is called and then the character's alphabet
        /// position is added, so the first character is added last, matching char64ToString, which
        /// writes the lowest group first. The result is m_data.data.
        /// </summary>
        public static ulong[] toChar64(string char64String)
        {
            bigInt m_data = new bigInt();
            if (char64String != null && char64String.Length != 0)
            {
                for (int i = char64String.Length - 1; i >= 0; i--)
                {
                    // A character not in character64 gives IndexOf -1, and the cast to ulong turns
                    // that into ulong.MaxValue before it is added. Null or empty input skips the
                    // loop.
                    m_data.shiftLeft(6L).add((ulong)character64.IndexOf(char64String[i]));
                }
            }
            return m_data.data;
        }
        /// <summary>
        /// Turns the bytes of char32String, taken with pub.defaultEncoding, into at most maxLength
        /// characters of chars32, one character per 5 bits. Bytes beyond what the output covers are
        /// first XORed into the covered words, so every byte can change the result. Fewer
        /// characters come out when the bytes run out. Null or empty text, or a maxLength of zero
        /// or less, gives the empty string.
        /// </summary>
        public static string toChar32(string char32String, int maxLength)
        {
            string charString = string.Empty;
            if (char32String != null && char32String.Length != 0 && maxLength > 0)
            {
                byte[] data = pub.defaultEncoding.GetBytes(char32String);
                // The number of 64-bit words, rounded up: 10 bytes need (10 + 7) >> 3 = 2 words,
                // and the rest of the last word stays zero.
                int dataLength = (data.Length + 7) >> 3;
                ulong[] dataArray = new ulong[dataLength];
                // BlockCopy copies the raw bytes, so the byte order inside each word is the
                // machine's.
                Buffer.BlockCopy(data, 0, dataArray, 0, data.Length);
                // bitsize is the number of output bits and startIndex the index of the word
                // holding the last of them: maxLength 12 gives 60 bits and word 0, and maxLength
                // 13 gives 65 bits and word 1.
                int bitsize = maxLength * 5;
                int startIndex = (bitsize - 1) >> 6;
                ulong temp = 0;
                int i, j;
                // Only when word startIndex exists: from that word on, the bits are XORed back
                // over words 0 to startIndex in turn.
                if (startIndex < dataLength)
                {
                    for (i = 0, j = startIndex; j < dataLength; j++)
                    {
                        // The value XORed in is the current word shifted down 11 bits, with the
                        // low 11 bits of the word read before it moved to the top, so the source
                        // is read as one run of bits offset by 11. temp is 0 for the first word.
                        dataArray[i] ^= (temp << 53) | (dataArray[j] >> 11);

                        // i walks from 0 to startIndex and then wraps back to 0.
                        if (++i > startIndex)
                        {
                            i = 0;
                        }
                        // temp takes the word as stored after this step.
                        temp = dataArray[j];
                    }
                    // The low 11 bits of the last word read are not covered inside the loop, so
                    // they are XORed in here, at the top of the next target word.
                    dataArray[i] ^= (temp << 53);

                    // When bitsize mod 64 is 1 to 10, fewer than 11 bits of word startIndex are
                    // read, so its low 11 bits are also XORed into word 0. With maxLength 13,
                    // bitsize 65 leaves 1 bit.
                    if (((bitsize & 0x3f) != 0) && ((bitsize & 0x3f) < 11))
                    {
                        dataArray[0] ^= dataArray[startIndex] & 0x7ffUL;
                    }
                    temp = 0;
                }
                // loadBits is the bit position to read next in the current word. 64 means the
                // previous word is used up, so the next word starts at bit 0; starting at 64 makes
                // the first word do the same.
                int loadBits = 64;
                for (int loadBytes = 0; loadBytes < dataLength && maxLength > 0; loadBytes++)
                {
                    if (loadBits == 64)
                    {
                        loadBits = 0;
                    }
                    else
                    {
                        // A character that spans two words. With loadBits 60, temp >> 60 gives
                        // bits 60 to 63 of the previous word as bits 0 to 3, and the new word
                        // shifted up by 4 and masked with 31 supplies its bit 0 as bit 4.
                        charString += chars32[(temp >> loadBits) | ((dataArray[loadBytes] << (64 - loadBits)) & 31UL)];
                        if (--maxLength == 0) break;
                        // After 64 - loadBits bits of the old word are used, the next position in
                        // the new word is loadBits + 5 - 64, so 60 becomes 1.
                        loadBits -= 59;
                    }
                    temp = dataArray[loadBytes];
                    // Each word then gives 12 characters, ending with loadBits between 60 and 64;
                    // starting at 1, the reads are at 1, 6 … 56 and loadBits ends at 61. Bits left
                    // at the top of the last word have no next word to join, so they are not
                    // written.
                    for (; loadBits <= 59 && maxLength > 0; maxLength--, loadBits += 5)
                    {
                        charString += chars32[(temp >> loadBits) & 31UL];
                    }
                }
            }
            return charString;
        }
        /// <summary>
        /// Returns the longest substring common to both strings if it is at least minLength long,
        /// or null otherwise. A minLength below 1 is raised to 1, and null input or a string
        /// shorter than minLength gives null.
        /// </summary>
        public static string maxSubstring(string thisString, string matchString, int minLength)
        {
            if (minLength < 1) minLength = 1;
            if (thisString != null && matchString != null && thisString.Length >= minLength && matchString.Length >= minLength)
            {
                return findMaxSubstring(thisString, matchString, minLength);
            }
            return null;
        }

        /// <summary>
        /// maxLength is the length the next match must reach: each time a match is found it is
        /// stored in text, and maxLength is set to one more than its length, so only strictly
        /// longer matches replace it. Finding abc with maxLength 2 sets it to 4. The result is null
        /// when no common substring of at least the starting maxLength is found.
        /// </summary>
        private static string findMaxSubstring(string stringA, string stringB, int maxLength)
        {
            int lengthA = stringA.Length, lengthB = stringB.Length;
            string text = null;
            // The search goes over substrings of shortString, the shorter of the two.
            string shortString = (lengthA > lengthB) ? stringB : stringA;
            string longString = (lengthA > lengthB) ? stringA : stringB;
            // After the swap, lengthA is the length of shortString and lengthB that of longString;
            // when stringA was already the shorter one, the values are right as they are.
            if (lengthA > lengthB)
            {
                lengthA = shortString.Length;
                lengthB = longString.Length;
            }
            // A one-character shortString matches exactly when that character occurs in
            // longString.
            if (lengthA == 1)
            {
                if (longString.IndexOf(shortString[0]) != -1)
                {
                    text = shortString;
                }
            }
            else if (lengthA == maxLength)
            {
                // When shortString is exactly maxLength long, only the whole of it can qualify, so
                // one test decides: equality for equal lengths, otherwise a search.
                if ((lengthA == lengthB) ? (shortString == longString) : (longString.IndexOf(shortString) != -1))
                {
                    text = shortString;
                }
            }
            else
            {
                string preString;
                bool leftFlag;
                char halfChar;
                int loopCount, halfLengthA, index, endIndex, left, right, outCount, newlyLength, maxLoopCount, startIndex, i;
                int leftIndex, rightIndex, leftLimit, rightLimit;
                List<int> charList = new List<int>();
                List<string> lastStringList = new List<string>(), newStringList;
                // Each round takes the middle character of shortString. Any common substring that
                // crosses the middle must hold that character, so matches are found by extending
                // out from each place it occurs in longString.
                while (charList.Count == 0 && shortString != null)
                {
                    // The first scan visits longString positions halfLengthA to endIndex - 1,
                    // where shortString lies wholly inside longString with its middle character on
                    // that position. There, extending left by up to halfLengthA and right by up to
                    // lengthA - halfLengthA - 1 characters stays within longString, which is why
                    // those extension loops check only the bounds of shortString.
                    int maxLoopDelta = lengthB - shortString.Length;
                    lengthA = shortString.Length;
                    loopCount = lengthA;
                    halfLengthA = lengthA >> 1;
                    index = halfLengthA;
                    endIndex = maxLoopDelta + halfLengthA;
                    // charList collects every position in longString where halfChar occurs. Later
                    // those positions split longString into pieces that do not contain halfChar.
                    halfChar = shortString[halfLengthA];
                    // loopCount starts at the length of shortString, the longest match possible,
                    // and the scan runs only while maxLength is below it.
                    while (loopCount > maxLength && index < endIndex)
                    {
                        while (index < endIndex && longString[index] != halfChar)
                        {
                            index++;
                        }
                        if (index != endIndex)
                        {
                            charList.Add(index);
                            // left and right end on the first mismatching positions of shortString
                            // on each side, so right - left - 1 is the match length. For
                            // shortString xabcy, whose middle is b, placed on zabcz in longString,
                            // left stops at 0 and right at 4, giving abc of length 3.
                            left = halfLengthA - 1;
                            right = halfLengthA + 1;
                            outCount = index;
                            while (left >= 0 && longString[--outCount] == shortString[left])
                            {
                                left--;
                            }
                            outCount = index;
                            while (right < lengthA && longString[++outCount] == shortString[right])
                            {
                                right++;
                            }
                            if ((newlyLength = right - left - 1) >= maxLength)
                            {
                                text = shortString.Substring(left + 1, newlyLength);
                                maxLength = newlyLength + 1;
                            }
                            index++;
                        }
                    }
                    // The second scan covers positions the first one skipped: leftIndex walks down
                    // from halfLengthA - 1 and rightIndex up from endIndex, taking turns while
                    // each is within its limit. There shortString cannot fit wholly, so the
                    // extension towards the near end of longString also checks that end. loopCount
                    // is counted down once per step, and the scan ends when it is no longer above
                    // maxLength.
                    if (loopCount > maxLength)
                    {
                        leftIndex = halfLengthA - 1;
                        rightIndex = endIndex;
                        if ((leftLimit = maxLength - halfLengthA - 1) < 0)
                        {
                            leftLimit = 0;
                        }
                        if ((rightLimit = lengthB - maxLength + halfLengthA + 1) > lengthB)
                        {
                            rightLimit = lengthB;
                        }
                        while (--loopCount > maxLength && ((leftFlag = leftIndex >= leftLimit) || rightIndex < rightLimit))
                        {
                            if (leftFlag)
                            {
                                if (longString[leftIndex] == halfChar)
                                {
                                    // Left positions are met in falling order, so inserting at the
                                    // front keeps charList ascending, as the Add calls do for
                                    // rising positions; the cutting of longString below relies on
                                    // this order.
                                    charList.Insert(0, leftIndex);
                                    left = halfLengthA - 1;
                                    right = halfLengthA + 1;
                                    outCount = leftIndex;
                                    while (--outCount >= 0 && longString[outCount] == shortString[left])
                                    {
                                        left--;
                                    }
                                    outCount = leftIndex;
                                    while (right < lengthA && longString[++outCount] == shortString[right])
                                    {
                                        right++;
                                    }
                                    if ((newlyLength = right - left - 1) >= maxLength)
                                    {
                                        text = shortString.Substring(left + 1, newlyLength);
                                        maxLength = newlyLength + 1;
                                    }
                                }
                                leftIndex--;
                            }
                            if (!leftFlag || (rightIndex < rightLimit && loopCount > maxLength))
                            {
                                if (longString[rightIndex] == halfChar)
                                {
                                    charList.Add(rightIndex);
                                    left = halfLengthA - 1;
                                    right = halfLengthA + 1;
                                    outCount = rightIndex;
                                    while (left >= 0 && longString[--outCount] == shortString[left])
                                    {
                                        left--;
                                    }
                                    outCount = rightIndex;
                                    while (++outCount < lengthB && longString[outCount] == shortString[right])
                                    {
                                        right++;
                                    }
                                    if ((newlyLength = right - left - 1) >= maxLength)
                                    {
                                        text = shortString.Substring(left + 1, newlyLength);
                                        maxLength = newlyLength + 1;
                                    }
                                }
                                rightIndex++;
                            }
                        }
                    }
                    // If the minimum length is already past half of shortString, no part on one
                    // side of the middle can give a longer match, so the loop ends.
                    if (maxLength > halfLengthA)
                    {
                        shortString = null;
                    }
                    else
                    {
                        // Splits shortString, and the pieces left from earlier rounds, at halfChar.
                        // Only pieces at least maxLength long are kept, ordered by length through
                        // list.insertAsLength.
                        newStringList = new List<string>();
                        maxLoopCount = halfLengthA - maxLength;
                        startIndex = 0;
                        // The left half, before halfChar at halfLengthA, is cut at further
                        // halfChar positions. After each cut, i jumps maxLength characters past it
                        // without checking them for halfChar, so each cut piece is tested with
                        // IndexOf before it is kept.
                        if (maxLoopCount >= 0)
                        {
                            for (i = maxLength; i < maxLoopCount; i++)
                            {
                                if (shortString[i] == halfChar)
                                {
                                    if (i != startIndex)
                                    {
                                        if ((preString = shortString.Substring(startIndex, i - startIndex)).IndexOf(halfChar) == -1)
                                        {
                                            list.insertAsLength(newStringList, preString, false);
                                        }
                                    }
                                    i = (startIndex = i + 1) + maxLength;
                                }
                            }
                            // No cut was made in the left half: if halfChar occurs within its
                            // first maxLength characters, the part after it is kept when at least
                            // maxLength long; if none is found there, the half from index 0 is
                            // kept.
                            if (startIndex == 0)
                            {
                                startIndex = shortString.IndexOf(halfChar, 0, maxLength) + 1;
                                if (startIndex == 0 || (halfLengthA - startIndex) >= maxLength)
                                {
                                    list.insertAsLength(newStringList, shortString.Substring(startIndex, halfLengthA - startIndex), false);
                                }
                            }
                        }
                        // The right half starts at halfLengthA + 1, just past the middle
                        // character, and is used only if at least maxLength characters remain.
                        if (lengthA - (startIndex = halfLengthA + 1) >= maxLength)
                        {
                            maxLoopCount = lengthA - maxLength;
                            for (i = startIndex + maxLength; i < maxLoopCount; i++)
                            {
                                if (shortString[i] == halfChar)
                                {
                                    if (i != startIndex)
                                    {
                                        if ((preString = shortString.Substring(startIndex, i - startIndex)).IndexOf(halfChar) == -1)
                                        {
                                            list.insertAsLength(newStringList, preString, false);
                                        }
                                    }
                                    i = (startIndex = i + 1) + maxLength;
                                }
                            }
                            // No cut was made in the right half: the part after its first
                            // halfChar, or the whole half if there is none, is kept when at least
                            // maxLength long.
                            if (startIndex == halfLengthA + 1)
                            {
                                startIndex = shortString.IndexOf(halfChar, startIndex, lengthA - startIndex) + 1;
                                if (startIndex == 0 || (lengthA - startIndex) >= maxLength)
                                {
                                    if (startIndex == 0)
                                    {
                                        startIndex = halfLengthA + 1;
                                    }
                                    list.insertAsLength(newStringList, shortString.Substring(startIndex, lengthA - startIndex), false);
                                }
                            }
                        }
                        // Pieces kept from earlier rounds are cut at the new halfChar in the same
                        // way; a piece exactly maxLength long is kept whole if it lacks halfChar,
                        // and shorter ones are dropped.
                        foreach (string oldString in lastStringList)
                        {
                            if ((maxLoopCount = oldString.Length - maxLength) == 0)
                            {
                                if (oldString.IndexOf(halfChar) == -1)
                                {
                                    list.insertAsLength(newStringList, oldString, false);
                                }
                            }
                            else if (maxLoopCount > 0)
                            {
                                startIndex = 0;
                                for (i = maxLength; i < maxLoopCount; i++)
                                {
                                    if (oldString[i] == halfChar)
                                    {
                                        if (i != startIndex)
                                        {
                                            if ((preString = oldString.Substring(startIndex, i - startIndex)).IndexOf(halfChar) == -1)
                                            {
                                                list.insertAsLength(newStringList, preString, false);
                                            }
                                        }
                                        i = (startIndex = i + 1) + maxLength;
                                    }
                                }
                                if (startIndex == 0)
                                {
                                    startIndex = oldString.IndexOf(halfChar, 0, maxLength) + 1;
                                    if (startIndex == 0 || (oldString.Length - startIndex) >= maxLength)
                                    {
                                        list.insertAsLength(newStringList, oldString.Substring(startIndex, oldString.Length - startIndex), false);
                                    }
                                }
                            }
                        }
                        lastStringList = newStringList;
                        // The longest remaining piece becomes shortString for the next round, but
                        // only while halfChar has not yet been found in longString.
                        if (charList.Count == 0 && lastStringList.Count != 0)
                        {
                            shortString = lastStringList[0];
                            lastStringList.RemoveAt(0);
                        }
                        else
                        {
                            shortString = null;
                        }
                    }
                }
                // Matches not yet found cannot contain halfChar. So the pieces of longString
                // between halfChar positions are compared with the pieces left from shortString by
                // calling this method again.
                int outCountList = lastStringList.Count, charCount;
                if ((charCount = charList.Count) != 0 && outCountList != 0)
                {
                    // loopCount is now the length of the longest remaining piece of shortString,
                    // the list's first entry. The pieces of longString between halfChar positions
                    // go to preList when at least that long, and to backList, kept in length
                    // order, when shorter but still at least maxLength.
                    loopCount = lastStringList[0].Length;
                    string bak;
                    List<string> preList = new List<string>(), backList = new List<string>();
                    // With one halfChar position, longString gives at most the part before it and
                    // the part after it.
                    if (charCount == 1)
                    {
                        if ((index = charList[0]) == 0)
                        {
                            if (lengthB - 1 >= maxLength)
                            {
                                preList.Add(longString.Substring(1));
                            }
                        }
                        else if (index == lengthB - 1)
                        {
                            if (index >= maxLength)
                            {
                                preList.Add(longString.Substring(0, index));
                            }
                        }
                        else
                        {
                            bool isPre = index >= maxLength;
                            bool isBack = lengthB - index - 1 >= maxLength;
                            if (isPre && isBack)
                            {
                                ((preString = longString.Substring(0, index)).Length >= loopCount ? preList : backList).Add(preString);
                                if ((preString = longString.Substring(index + 1)).Length >= loopCount)
                                {
                                    preList.Add(preString);
                                }
                                else
                                {
                                    list.insertAsLength(backList, preString, false);
                                }
                            }
                            else if (isPre)
                            {
                                preList.Add(longString.Substring(0, index));
                            }
                            else if (isBack)
                            {
                                preList.Add(longString.Substring(index + 1));
                            }
                        }
                    }
                    else
                    {
                        // With several positions, the first piece, the last piece and the pieces
                        // between neighbouring positions are taken, walking from the end. For
                        // lengthB 10, charList 2 and 6, and maxLength 2, the pieces are 0 to 1,
                        // then 7 to 9, then 3 to 5.
                        if ((index = charList[0]) != 0 && index >= maxLength)
                        {
                            ((preString = longString.Substring(0, index)).Length >= loopCount ? preList : backList).Add(preString);
                        }
                        if ((index = charList[--charCount] + 1) != lengthB)
                        {
                            if ((newlyLength = lengthB - index) >= maxLength)
                            {
                                if (newlyLength >= loopCount)
                                {
                                    preList.Add(longString.Substring(index));
                                }
                                else
                                {
                                    list.insertAsLength(backList, longString.Substring(index), false);
                                }
                            }
                        }
                        int lastIndex = charList[charCount];
                        for (int k = charCount - 1; k >= 0; k--)
                        {
                            // index is the first character after position k and lastIndex the
                            // position of the next halfChar to the right, so newlyLength is the
                            // length of the piece between them; adjacent positions give length 0
                            // and no piece.
                            newlyLength = lastIndex - (index = charList[k] + 1);
                            if (newlyLength != 0 && newlyLength >= maxLength)
                            {
                                if (newlyLength >= loopCount)
                                {
                                    preList.Add(longString.Substring(index, newlyLength));
                                }
                                else
                                {
                                    list.insertAsLength(backList, longString.Substring(index, newlyLength), false);
                                }
                            }
                            lastIndex = index - 1;
                        }
                    }
                    int j = backList.Count;
                    if (j != 0)
                    {
                        int b = 0, a = 0, nextLength;
                        string backString;
                        // Remaining shortString pieces are taken longest first, stopping at the
                        // first one shorter than maxLength, since no later piece can hold a longer
                        // match. Each is compared, by calling this method, with the backList
                        // pieces already passed and with every preList piece, and each match
                        // raises maxLength.
                        while (b < outCountList && (loopCount = (bak = lastStringList[b]).Length) >= maxLength)
                        {
                            for (int k = a - 1; k >= 0; k--)
                            {
                                if ((preString = findMaxSubstring(bak, backList[k], maxLength)) != null)
                                {
                                    if ((maxLength = (text = preString).Length + 1) > loopCount)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (maxLength <= loopCount)
                            {
                                foreach (string item in preList)
                                {
                                    if ((preString = findMaxSubstring(bak, item, maxLength)) != null)
                                    {
                                        if ((maxLength = (text = preString).Length + 1) > loopCount)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (maxLength <= loopCount)
                                {
                                    // nextLength is the length of the next shortString piece, or
                                    // maxLength if there is none or it is too short. backList
                                    // pieces at least that long are compared now with the
                                    // shortString pieces up to b, as the later ones are shorter,
                                    // and a moves past them.
                                    if (outCountList <= b + 1 || (nextLength = lastStringList[b + 1].Length) < maxLength)
                                    {
                                        nextLength = maxLength;
                                    }
                                    while (a < j && (loopCount = (backString = backList[a]).Length) >= nextLength)
                                    {
                                        for (int k = b; k >= 0; k--)
                                        {
                                            if ((preString = findMaxSubstring(backString, lastStringList[k], maxLength)) != null)
                                            {
                                                if ((maxLength = (text = preString).Length + 1) > nextLength)
                                                {
                                                    if ((nextLength = maxLength) > loopCount)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        a++;
                                    }
                                }
                            }
                            b++;
                        }
                    }
                    else
                    {
                        if (preList.Count != 0)
                        {
                            // With no backList pieces, each shortString piece is compared with
                            // every preList piece, stopping at the first piece shorter than
                            // maxLength.
                            for (int l = 0; l < outCountList; l++)
                            {
                                if ((newlyLength = (bak = lastStringList[l]).Length) < maxLength)
                                {
                                    break;
                                }
                                foreach (string item in preList)
                                {
                                    if ((preString = findMaxSubstring(bak, item, maxLength)) != null)
                                    {
                                        if ((maxLength = (text = preString).Length + 1) > newlyLength)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return text;
        }
        #region encode and uncode
        /// <summary>
        /// Takes the string's bytes in Encoding.Default, reads them as UTF-8, converts them to
        /// pub.gb2312 bytes with Encoding.Convert and decodes those with pub.gb2312. Null gives
        /// null and the empty string gives the empty string.
        /// </summary>
        public static string utf8ToGb2312(string utf8String)
        {
            string gb2312String = null;
            if (utf8String != null)
            {
                if (utf8String.Length == 0)
                {
                    gb2312String = string.Empty;
                }
                else
                {
                    byte[] bytes = Encoding.Convert(Encoding.UTF8, pub.gb2312, Encoding.Default.GetBytes(utf8String));
                    char[] chars = new char[pub.gb2312.GetCharCount(bytes, 0, bytes.Length)];
                    pub.gb2312.GetChars(bytes, 0, bytes.Length, chars, 0);
                    gb2312String = new string(chars);
                }
            }
            return gb2312String;
        }
        /// <summary>
        /// The reverse steps: the bytes from Encoding.Default are read as pub.gb2312, converted to
        /// UTF-8 with Encoding.Convert and decoded as UTF-8. Null gives null and empty gives empty.
        /// </summary>
        public static string gb2312ToUtf8(string Gb2312String)
        {
            string utf8String = null;
            if (Gb2312String != null)
            {
                if (Gb2312String.Length == 0)
                {
                    utf8String = string.Empty;
                }
                else
                {
                    byte[] bytes = Encoding.Convert(pub.gb2312, Encoding.UTF8, Encoding.Default.GetBytes(Gb2312String));
                    utf8String = Encoding.UTF8.GetString(bytes);
                }
            }
            return utf8String;
        }
        #endregion
    }
}
