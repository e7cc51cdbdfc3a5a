// Stand-in for OpenHtmlToPdf's document: keeps the wkhtmltopdf settings it is given and writes the
// HTML's text, tags left out, to PDF pages of the paper size set in "size.paperSize" (A4 unless
// "Letter"). Header and footer pages named in the settings are not drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace OpenHtmlToPdf
{
    /// <summary>
    /// Content builds a new PDF on every call from the stored HTML. The markup is reduced to plain
    /// text lines, which are cut into pages of 57 lines on A4 or 53 on Letter, since (842 − 100) /
    /// 13 = 57 and (792 − 100) / 13 = 53. The pages are written as a minimal PDF 1.4 file in
    /// Helvetica. An empty document still gets one blank page.
    /// </summary>
    public sealed class PdfDocument
    {
        private const int FontSize = 10;
        private const int Leading = 13;
        private const int Margin = 50;
        private const int CharactersPerLine = 95;

        private readonly string html;
        private readonly Dictionary<string, string> globalSettings = new Dictionary<string, string>();
        private readonly Dictionary<string, string> objectSettings = new Dictionary<string, string>();

        internal PdfDocument(string html)
        {
            this.html = html ?? string.Empty;
        }

        public IReadOnlyDictionary<string, string> GlobalSettings => this.globalSettings;

        public IReadOnlyDictionary<string, string> ObjectSettings => this.objectSettings;

        public PdfDocument WithGlobalSetting(string key, string value)
        {
            this.globalSettings[key] = value;
            return this;
        }

        public PdfDocument WithObjectSetting(string key, string value)
        {
            this.objectSettings[key] = value;
            return this;
        }

        public byte[] Content()
        {
            bool letter = this.globalSettings.TryGetValue("size.paperSize", out var size) &&
                          string.Equals(size, "Letter", StringComparison.OrdinalIgnoreCase);
            int width = letter ? 612 : 595;
            int height = letter ? 792 : 842;
            int linesPerPage = (height - 2 * Margin) / Leading;

            var lines = TextLines(this.html).ToList();
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(lines.Count, 1); i += linesPerPage)
            {
                pages.Add(lines.Skip(i).Take(linesPerPage).ToList());
            }

            return Write(pages, width, height);
        }

        private static IEnumerable<string> TextLines(string html)
        {
            string text = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/tr|/li|/h[1-6]|/table)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", " ");
            text = WebUtility.HtmlDecode(text);
            foreach (string rawLine in text.Split('\n'))
            {
                string line = Regex.Replace(rawLine, @"\s+", " ").Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                for (int start = 0; start < line.Length; start += CharactersPerLine)
                {
                    // Lines are cut at exactly 95 characters, even in the middle of a word, with
                    // no measuring of glyph widths.
                    yield return line.Substring(start, Math.Min(CharactersPerLine, line.Length - start));
                }
            }
        }

        private static byte[] Write(IList<List<string>> pages, int width, int height)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var pageIds = new List<int>();
            foreach (var page in pages)
            {
                var content = new StringBuilder();
                content.Append(FormattableString.Invariant($"BT /F1 {FontSize} Tf {Leading} TL {Margin} {height - Margin} Td\n"));
                foreach (string line in page)
                {
                    content.Append('(').Append(Escape(line)).Append(") '\n");
                }

                content.Append("ET");
                string stream = content.ToString();
                objects.Add(FormattableString.Invariant($"<< /Length {Latin1.GetByteCount(stream)} >>\nstream\n{stream}\nendstream"));
                int contentId = objects.Count;
                objects.Add(FormattableString.Invariant($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {width} {height}] /Resources << /Font << /F1 3 0 R >> >> /Contents {contentId} 0 R >>"));
                pageIds.Add(objects.Count);
            }

            objects[1] = FormattableString.Invariant($"<< /Type /Pages /Kids [{string.Join(" ", pageIds.Select(id => id + " 0 R"))}] /Count {pageIds.Count} >>");

            using (var output = new MemoryStream())
            {
                var offsets = new List<long>();
                WriteText(output, "%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(output.Position);
                    WriteText(output, FormattableString.Invariant($"{i + 1} 0 obj\n{objects[i]}\nendobj\n"));
                }

                long xref = output.Position;
                var trailer = new StringBuilder();
                trailer.Append(FormattableString.Invariant($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n"));
                foreach (long offset in offsets)
                {
                    trailer.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
                }

                trailer.Append(FormattableString.Invariant($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n"));
                WriteText(output, trailer.ToString());
                return output.ToArray();
            }
        }

        private static readonly Encoding Latin1 = Encoding.Latin1;

        private static string Escape(string line)
        {
            var escaped = new StringBuilder();
            foreach (char c in line)
            {
                if (c == '(' || c == ')' || c == '\\')
                {
                    escaped.Append('\\');
                }

                // A character above U+00FF is written as '?' instead of being drawn.
                escaped.Append(c <= '\u00FF' ? c : '?');
            }

            return escaped.ToString();
        }

        private static void WriteText(Stream output, string text)
        {
            byte[] bytes = Latin1.GetBytes(text);
            output.Write(bytes, 0, bytes.Length);
        }
    }
}
