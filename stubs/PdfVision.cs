// Stand-in for SautinSoft.PdfVision (an HTML-to-PDF library that is not served): a minimal PDF
// writer that puts the text of an HTML file on A4 pages in the base-14 Courier font, so no font
// files are needed. Layout, pictures and styles of the HTML are not kept.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SautinSoft
{
    public class PdfVision
    {
        const int CharsPerLine = 80;
        const int LinesPerPage = 60;

        public string Serial { get; set; }

        public PdfPageStyle PageStyle { get; } = new PdfPageStyle();

        /// <summary>Writes the text of an HTML file as a PDF file; returns 0 on success.</summary>
        public int ConvertHtmlFileToPdfFile(string htmlPath, string pdfPath)
        {
            List<string> lines = new List<string>();
            foreach (string line in HtmlText.Lines(File.ReadAllText(htmlPath)))
            {
                string rest = line;
                while (rest.Length > CharsPerLine)
                {
                    int cut = rest.LastIndexOf(' ', CharsPerLine);
                    if (cut <= 0)
                        cut = CharsPerLine;
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart();
                }
                lines.Add(rest);
            }

            List<string> pages = new List<string>();
            for (int first = 0; first < lines.Count || pages.Count == 0; first += LinesPerPage)
            {
                StringBuilder content = new StringBuilder("BT /F1 10 Tf 12 TL 50 792 Td\n");
                for (int i = first; i < lines.Count && i < first + LinesPerPage; i++)
                    content.Append('(').Append(Escape(lines[i])).Append(") Tj T*\n");
                pages.Add(content.Append("ET").ToString());
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            List<string> objects = new List<string>();
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pages.Count; p++)
                kids.Append(4 + 2 * p).Append(" 0 R ");
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pages.Count; p++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + pages[p].Length + " >>\nstream\n" + pages[p] + "\nendstream");
            }

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllBytes(pdfPath, Encoding.GetEncoding(28591).GetBytes(pdf.ToString()));
            return 0;
        }

        /// <summary>A PDF string in WinAnsi: characters outside Latin-1 become '?'.</summary>
        static string Escape(string text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '(' || c == ')')
                    escaped.Append('\\').Append(c);
                else
                    escaped.Append(c < 32 || c > 255 ? '?' : c);
            }
            return escaped.ToString();
        }
    }

    public class PdfPageStyle
    {
        public PdfPageSize PageSize { get; } = new PdfPageSize();
    }

    public class PdfPageSize
    {
        /// <summary>Pages are always A4 here.</summary>
        public void Auto()
        {
        }
    }
}
