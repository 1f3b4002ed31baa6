/*
 * Runs one PDF task on files from the command line. The tasks are: counting pages, extracting a
 * page range, merging documents, embedding a ZUGFeRD invoice as a PDF/A-3 attachment, or writing
 * out a document's attachments. Every input is loaded through Open. A wrong command or argument
 * count prints usage and gives 2.
 */
using Ralvolio.PdfTools;

namespace Examples
{
    /// <summary>
    /// pdf pages &lt;in.pdf&gt; | pdf extract &lt;in.pdf&gt; &lt;from&gt; &lt;to&gt; &lt;out.pdf&gt; | pdf merge &lt;out.pdf&gt; &lt;in.pdf&gt;... |
    /// pdf zugferd &lt;in.pdf&gt; &lt;invoice.xml&gt; &lt;out.pdf&gt; | pdf attachments &lt;in.pdf&gt; &lt;folder&gt;
    /// </summary>
    static class PdfExample
    {
        /// <summary>
        /// Creates an empty Document and opens the file into it, so each task starts from a loaded
        /// document.
        /// </summary>
        static Document Open(string path)
        {
            var document = new Document();
            document.Open(path);
            return document;
        }

        public static int Run(string[] args)
        {
            switch (args.FirstOrDefault())
            {
                case "pages" when args.Length == 2:
                    Console.WriteLine(Open(args[1]).GetPageCount() + " pages");
                    return 0;
                case "extract" when args.Length == 5:
                    // from and to go to ExtractPages as given. A value that is not a number throws
                    // FormatException, which Main reports with exit code 1.
                    var extracted = Open(args[1]).ExtractPages(int.Parse(args[2]), int.Parse(args[3]));
                    Console.WriteLine(extracted.GetPageCount() + " pages written to " + args[4]);
                    extracted.Save(args[4]);
                    return 0;
                case "merge" when args.Length >= 3:
                    var merger = new DocumentMerger();
                    // args[1] is the output, so the inputs start at index 2 and are added in
                    // command-line order.
                    foreach (var input in args.Skip(2))
                    {
                        merger.AddDocument(Open(input));
                    }
                    var merged = merger.Merge();
                    Console.WriteLine(merged.GetPageCount() + " pages written to " + args[1]);
                    merged.Save(args[1]);
                    return 0;
                case "zugferd" when args.Length == 4:
                    var invoice = Open(args[1]);
                    // The invoice is attached before the conformance level is set, and the file is
                    // saved only after both steps.
                    Tools.AttachFileToPdf(invoice, "ZUGFeRD-invoice.xml", "Alternative", "ZUGFeRD invoice", "text/xml", args[2]);
                    Tools.SetConformanceLevelToA3(invoice, Tools.ZugferdMode.eZugferd);
                    invoice.Save(args[3]);
                    Console.WriteLine("PDF/A-3 with ZUGFeRD invoice written to " + args[3]);
                    return 0;
                case "attachments" when args.Length == 3:
                    Tools.ExtractEmbeddedFiles(Open(args[1]), args[2]);
                    Console.WriteLine("attachments written to " + args[2]);
                    return 0;
            }
            Console.Error.WriteLine("usage: pdf pages <in.pdf> | pdf extract <in.pdf> <from> <to> <out.pdf> | pdf merge <out.pdf> <in.pdf>... | "
                + "pdf zugferd <in.pdf> <invoice.xml> <out.pdf> | pdf attachments <in.pdf> <folder>");
            return 2;
        }
    }
}
