// Stand-in for SautinSoft.UseOffice, which drives Microsoft Word (a host program) to convert
// documents: no Word is started. InitWord answers 0 (ready); an HTML file is turned into .docx
// through DocumentFormat.OpenXml, and into .rtf or .doc as RTF text. Only the text is kept.
using System.IO;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace SautinSoft
{
    public class UseOffice
    {
        public string Serial { get; set; }

        public int InitWord()
        {
            return 0;
        }

        public void CloseWord()
        {
        }

        /// <summary>Converts an HTML file to the format that outputPath's extension names; 0 on success.</summary>
        public int ConvertFile(string htmlPath, string outputPath)
        {
            var lines = HtmlText.Lines(File.ReadAllText(htmlPath));
            if (Path.GetExtension(outputPath).ToLowerInvariant() == ".docx")
            {
                using (WordprocessingDocument document = WordprocessingDocument.Create(outputPath, WordprocessingDocumentType.Document))
                {
                    Body body = new Body();
                    foreach (string line in lines)
                        body.AppendChild(new Paragraph(new Run(new Text(line) { Space = SpaceProcessingModeValues.Preserve })));
                    document.AddMainDocumentPart().Document = new Document(body);
                }
                return 0;
            }

            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20" + "\n");
            foreach (string line in lines)
            {
                foreach (char c in line)
                {
                    if (c == '\\' || c == '{' || c == '}')
                        rtf.Append('\\').Append(c);
                    else if (c > 127)
                        rtf.Append(@"\u").Append((int)(short)c).Append('?');
                    else
                        rtf.Append(c);
                }
                rtf.Append("\\par\n");
            }
            File.WriteAllText(outputPath, rtf.Append('}').ToString(), Encoding.ASCII);
            return 0;
        }
    }
}
