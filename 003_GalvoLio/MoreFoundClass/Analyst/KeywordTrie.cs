using System.Collections.Generic;

namespace MoreFoundClass.Analyst
{
    public enum MatchType { Normal, Keyword }

    /// <summary>A piece of a text: StartIndex to EndIndex, both inclusive.</summary>
    public class TrieMatch
    {
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public MatchType MatchType { get; set; }
    }

    /// <summary>Finds the keywords in a text, ignoring case; the longest keyword wins where several start at one place.</summary>
    public class KeywordTrie
    {
        class Node
        {
            public readonly Dictionary<char, Node> Next = new Dictionary<char, Node>();
            public bool End;
        }

        readonly Node root = new Node();

        public KeywordTrie(IEnumerable<string> keywords)
        {
            foreach (string keyword in keywords)
            {
                if (string.IsNullOrEmpty(keyword))
                    continue;
                Node node = root;
                foreach (char c in keyword.ToLowerInvariant())
                {
                    Node next;
                    if (!node.Next.TryGetValue(c, out next))
                        node.Next[c] = next = new Node();
                    node = next;
                }
                node.End = true;
            }
        }

        /// <summary>Splits text into Normal and Keyword pieces that together cover all of it.</summary>
        public TrieMatch[] MatchAll(string text)
        {
            var matches = new List<TrieMatch>();
            if (string.IsNullOrEmpty(text))
                return matches.ToArray();
            int plain = 0, i = 0;
            while (i < text.Length)
            {
                int end = -1;
                Node node = root;
                for (int j = i; j < text.Length && node.Next.TryGetValue(char.ToLowerInvariant(text[j]), out node); j++)
                    if (node.End)
                        end = j;
                if (end < 0)
                {
                    i++;
                    continue;
                }
                if (plain < i)
                    matches.Add(new TrieMatch { StartIndex = plain, EndIndex = i - 1, MatchType = MatchType.Normal });
                matches.Add(new TrieMatch { StartIndex = i, EndIndex = end, MatchType = MatchType.Keyword });
                plain = i = end + 1;
            }
            if (plain < text.Length)
                matches.Add(new TrieMatch { StartIndex = plain, EndIndex = text.Length - 1, MatchType = MatchType.Normal });
            return matches.ToArray();
        }
    }
}
