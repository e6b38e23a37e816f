/*
 * Turns link text nodes into a live feed inside a WPF FlowDocument. AppendContent moves each node
 * onto the document's dispatcher thread. Append drops nodes whose URL cannot be parsed or was
 * already shown. Otherwise it adds a clickable paragraph with keyword runs highlighted and a
 * right-aligned time-stamp paragraph, alternating the background per entry, and then raises
 * OnTextChanged.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using System.Collections.Generic;
using System.Windows.Threading;

using MoreFoundClass.Data;
using MoreFoundClass;

namespace GalvoLio
{
    public class FlowDocumentClass 
    {
        public event EventHandler OnTextChanged;
        /// <summary>
        /// Absolute URIs already appended; only the keys matter, and nothing in this class removes
        /// entries, so each link appears at most once.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, bool> LinkNodeHash = new Dictionary<string, bool>();
        public System.Windows.Documents.FlowDocument RealTimeDocument
        {
            get
            {
                return this._realTimeDocument;
            }
        }

        private FlowDocument _realTimeDocument;
        public Brush BackgroundAlternate { get; set; }

        /// <summary>
        /// Flips once per entry and both of an entry's paragraphs read it, so the first entry gets
        /// BackgroundAlternate, the second the default, the third BackgroundAlternate again.
        /// </summary>
        bool backgroundIndex = false;

        Style KeywordStyle;
        Style DateTimeStyle;

        public FlowDocumentClass(System.Windows.Documents.FlowDocument document)
        {
            this._realTimeDocument = document;
            // Looked up once from the document's resources; FindResource throws if KeywordRun or
            // DateTimeRun is not defined.
            KeywordStyle = (Style)(RealTimeDocument.FindResource("KeywordRun"));
            DateTimeStyle = (Style)(RealTimeDocument.FindResource("DateTimeRun"));
        }

        public void AppendContent(HtmlNodeText textNode)
        {
            // Invoke is synchronous, so a worker-thread caller blocks until the entry is added;
            // Append touches WPF objects and must run on the dispatcher thread.
            this.RealTimeDocument.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                Append(textNode);
            }));
        }

        private void Append(HtmlNodeText textNode)
        {
            Uri uri = CommonMethod.GetUriFromUrl(textNode.Href);
            if(uri == null)
            {
                return;
            }
            // Deduplication compares the parsed absolute URI, so different Href strings that parse
            // to the same URI count as one link.
            if(this.LinkNodeHash.ContainsKey(uri.AbsoluteUri))
            {
                return;
            }
            this.LinkNodeHash.Add(uri.AbsoluteUri, true);


            backgroundIndex = !backgroundIndex;

            // Only characters inside a match are added to the hyperlink below, so the shown text
            // is built entirely from these matches.
            MoreFoundClass.Analyst.TrieMatch[] matches = MainDataClass.MainData.KeywordTrie.MatchAll(textNode.Text);

            Paragraph paragraph = new Paragraph();
            if (backgroundIndex)
            {
                paragraph.Background = this.BackgroundAlternate;
            }
            paragraph.Margin = new Thickness(0);
            paragraph.Padding = new Thickness(5, 5, 0, 0);
            Hyperlink hyperlink = new Hyperlink();
            hyperlink.Command = NavigationCommands.GoToPage;
            hyperlink.CommandParameter = textNode.Href;
            hyperlink.Foreground = RealTimeDocument.Foreground;
            paragraph.Inlines.Add(hyperlink);
            foreach (MoreFoundClass.Analyst.TrieMatch match in matches)
            {
                // EndIndex is inclusive: StartIndex 3 and EndIndex 7 give a 5-character segment.
                string segment = textNode.Text.Substring(match.StartIndex, match.EndIndex - match.StartIndex + 1);

                if(match.MatchType == MoreFoundClass.Analyst.MatchType.Keyword)
                {
                    Run keywordRun = new Run(segment);
                    keywordRun.Style = KeywordStyle;
                    hyperlink.Inlines.Add(keywordRun);
                }
                else
                {
                    // Non-keyword segments go in as plain text and take the hyperlink's
                    // foreground, which was set to the document's foreground.
                    hyperlink.Inlines.Add(segment);
                }
            }
            RealTimeDocument.Blocks.Add(paragraph);

            paragraph = new Paragraph();
            if (backgroundIndex)
            {
                paragraph.Background = this.BackgroundAlternate;
            }
            paragraph.Margin = new Thickness(0);
            paragraph.Padding = new Thickness(0, 0, 5, 5);
            paragraph.TextAlignment = TextAlignment.Right;

            // Uses the time of appending, not of the node, in 24-hour form such as [14:05:09].
            Run dttmRun = new Run("[" + DateTime.Now.ToString("HH:mm:ss") + "]");
            dttmRun.Style = DateTimeStyle;
            paragraph.Inlines.Add(dttmRun);
            RealTimeDocument.Blocks.Add(paragraph);

            // Raised only after both paragraphs are in the document, still on the dispatcher
            // thread.
            if (OnTextChanged != null)
            {
                OnTextChanged(this, new EventArgs());
            }
        }
    }

}
