using System.Collections.Generic;
using System.Linq;
using MoreFoundClass.Data;

namespace MoreFoundClass.Analyst
{
    /// <summary>A page's text from its last check, to tell the new text of the next one.</summary>
    public class AnalystComparer
    {
        /// <summary>Null until the page's first check.</summary>
        internal HashSet<string> Known { get; set; }

        /// <summary>The nodes the last check did not have; remembers these nodes for the next.</summary>
        internal HtmlNodeText[] Compare(HtmlNodeText[] nodes)
        {
            HashSet<string> last = Known ?? new HashSet<string>();
            Known = new HashSet<string>(nodes.Select(n => n.Key));
            return nodes.Where(n => !last.Contains(n.Key)).GroupBy(n => n.Key).Select(g => g.First()).ToArray();
        }

        /// <summary>Sets HasKeyword on each text node that holds one of the config's keywords.</summary>
        public void MarkNodes(object[] nodes, KeywordTrie trie, Config config)
        {
            foreach (HtmlNodeText node in nodes.OfType<HtmlNodeText>())
                node.HasKeyword = config.Keywords.Count != 0 && trie.MatchAll(node.Text).Any(m => m.MatchType == MatchType.Keyword);
        }
    }
}
