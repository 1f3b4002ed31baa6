/*
 * Tests the PdfTools wrappers end to end. PDFs are built in a temporary folder, passed through
 * Document, DocumentMerger and Tools, saved, and then inspected with PDFsharp. Page widths show
 * where each page came from. The XMP metadata stream is parsed to check the PDF/A-3 and invoice
 * properties, and the catalog's embedded-file name tree and /AF array are walked to check
 * attachments. FileSpecification, Names and WithTree build embedded-file trees by hand, so
 * extraction can also be tested on input that Tools did not write.
 */
using System.Xml.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Ralvolio.PdfTools;

namespace Ralvolio.PdfTools.Tests
{
    /// <summary>
    /// PDFs are made with PDFsharp and read back with PDFsharp's own reader; page i of a made PDF is
    /// 100 * first + i points wide, so pages can be told apart.
    /// </summary>
    public class PdfToolsTests : IDisposable
    {
        readonly string m_Folder = Directory.CreateTempSubdirectory("pdftools").FullName;

        public void Dispose() => Directory.Delete(m_Folder, true);

        /// <summary>
        /// This helper hides System.IO.Path inside the class, which is why it must use the full
        /// name itself.
        /// </summary>
        string Path(string name) => System.IO.Path.Combine(m_Folder, name);

        string MakePdf(string name, int pages, int first = 1, Action<PdfDocument> change = null)
        {
            var document = new PdfDocument();
            for (int i = 0; i < pages; i++)
            {
                // For example, first 2 and three pages give widths 200, 201 and 202 points.
                document.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(100 * first + i);
            }
            // Lets a test change the catalog before saving, so the file reaches Document already
            // holding those objects.
            change?.Invoke(document);
            document.Save(Path(name));
            return Path(name);
        }

        /// <summary>
        /// Opens the saved file in Import mode, for inspection only.
        /// </summary>
        static PdfDocument Read(string path) => PdfReader.Open(path, PdfDocumentOpenMode.Import);

        /// <summary>
        /// Widths are cut to whole points so they compare directly with the values MakePdf set.
        /// </summary>
        static IEnumerable<int> Widths(string path) => Read(path).Pages.Cast<PdfPage>().Select(page => (int)page.Width.Point);

        static Document Open(string path)
        {
            var document = new Document();
            document.Open(path);
            return document;
        }

        [Fact]
        public void OpenCountSaveAndClose()
        {
            var document = Open(MakePdf("in.pdf", 3));
            Assert.Equal(3, document.GetPageCount());
            document.Save(Path("copy.pdf"));
            document.Close();
            // The saved copy keeps all three pages in their original order.
            Assert.Equal(new[] { 100, 101, 102 }, Widths(Path("copy.pdf")));
        }

        [Fact]
        public void ExtractPagesKeepsTheRangeWithBothEnds()
        {
            // Page numbers are one-based and both ends are included: pages 2 to 4 of widths 100 to
            // 104 give 101, 102 and 103.
            var extracted = Open(MakePdf("in.pdf", 5)).ExtractPages(2, 4);
            Assert.Equal(3, extracted.GetPageCount());
            extracted.Save(Path("part.pdf"));
            Assert.Equal(new[] { 101, 102, 103 }, Widths(Path("part.pdf")));
        }

        [Fact]
        public void MergerAppendsDocumentsInOrder()
        {
            var merger = new DocumentMerger();
            merger.AddDocument(Open(MakePdf("a.pdf", 2, 1)));
            // b.pdf has widths 200 to 202, and its pages 2 and 3 add 201 and 202 between the pages
            // of a.pdf and c.pdf.
            merger.AddDocument(Open(MakePdf("b.pdf", 3, 2)).ExtractPages(2, 3));
            merger.AddDocument(Open(MakePdf("c.pdf", 1, 3)));
            var merged = merger.Merge();
            Assert.Equal(5, merged.GetPageCount());
            merged.Save(Path("merged.pdf"));
            Assert.Equal(new[] { 100, 101, 201, 202, 300 }, Widths(Path("merged.pdf")));
        }

        static XElement Metadata(string path)
        {
            // The XMP packet is a stream in the catalog's /Metadata entry; its type and subtype
            // are checked before its UTF-8 bytes are parsed.
            var metadata = Read(path).Internals.Catalog.Elements.GetDictionary("/Metadata");
            Assert.Equal("/XML", metadata.Elements.GetName("/Subtype"));
            Assert.Equal("/Metadata", metadata.Elements.GetName("/Type"));
            return XElement.Parse(System.Text.Encoding.UTF8.GetString(metadata.Stream.UnfilteredValue));
        }

        /// <summary>
        /// Single makes the check fail when a property is missing or written twice.
        /// </summary>
        static string Property(XElement xmp, string ns, string name) => xmp.Descendants(XNamespace.Get(ns) + name).Single().Value;

        const string PdfaId = "http://www.aiim.org/pdfa/ns/id/";
        const string Zugferd = "urn:ferd:pdfa:CrossIndustryDocument:invoice:1p0#";
        const string FacturX = "urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#";
        const string Extension = "http://www.aiim.org/pdfa/ns/extension/";

        [Theory]
        [InlineData(Tools.ZugferdMode.eNone, null, null, null, null)]
        [InlineData(Tools.ZugferdMode.eZugferd, Zugferd, "zf", "COMFORT", "ZUGFeRD-invoice.xml")]
        [InlineData(Tools.ZugferdMode.eFacturX, FacturX, "fx", "EXTENDED", "factur-x.xml")]
        public void ConformanceLevelA3WritesXmpMetadata(Tools.ZugferdMode mode, string invoiceNamespace, string prefix, string level, string fileName)
        {
            var document = Open(MakePdf("in.pdf", 1));
            Tools.SetConformanceLevelToA3(document, mode);
            document.Save(Path("a3.pdf"));

            var xmp = Metadata(Path("a3.pdf"));
            Assert.Equal(("3", "A"), (Property(xmp, PdfaId, "part"), Property(xmp, PdfaId, "conformance")));
            // Setting the conformance level leaves the single page in place.
            Assert.Single(Widths(Path("a3.pdf")));
            if (invoiceNamespace == null)
            {
                // Without an invoice mode, only the PDF/A identification is written and no
                // extension schema is declared.
                Assert.Empty(xmp.Descendants(XNamespace.Get(Extension) + "schemas"));
                return;
            }
            Assert.Equal((level, "INVOICE", fileName, "1.0"), (Property(xmp, invoiceNamespace, "ConformanceLevel"),
                Property(xmp, invoiceNamespace, "DocumentType"), Property(xmp, invoiceNamespace, "DocumentFileName"), Property(xmp, invoiceNamespace, "Version")));
            XNamespace rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#", schema = "http://www.aiim.org/pdfa/ns/schema#", property = "http://www.aiim.org/pdfa/ns/property#";
            // The extension schema must describe the invoice namespace, its prefix and the four
            // invoice properties in exactly this order.
            var described = xmp.Descendants(XNamespace.Get(Extension) + "schemas").Single().Element(rdf + "Bag").Element(rdf + "li");
            Assert.Equal("Resource", (string)described.Attribute(rdf + "parseType"));
            Assert.Equal((invoiceNamespace, prefix), (described.Element(schema + "namespaceURI").Value, described.Element(schema + "prefix").Value));
            Assert.Equal(new[] { "DocumentFileName", "DocumentType", "Version", "ConformanceLevel" },
                described.Element(schema + "property").Element(rdf + "Seq").Elements(rdf + "li").Select(li => li.Element(property + "name").Value));
        }

        /// <summary>
        /// Entries may be stored inline or as indirect references; both forms are turned into the
        /// dictionary itself.
        /// </summary>
        static PdfDictionary Resolve(PdfItem item) => (PdfDictionary)(item is PdfSharp.Pdf.Advanced.PdfReference reference ? reference.Value : item);

        static Dictionary<string, PdfDictionary> EmbeddedFiles(PdfDocument document)
        {
            var names = document.Internals.Catalog.Elements.GetDictionary("/Names").Elements.GetDictionary("/EmbeddedFiles").Elements.GetArray("/Names");
            // The /Names array alternates key and value, so n pairs take 2n elements. For example,
            // four elements give keys at 0 and 2 and values at 1 and 3. Only the root level is
            // read, without following /Kids.
            return Enumerable.Range(0, names.Elements.Count / 2).ToDictionary(i => names.Elements.GetString(2 * i), i => Resolve(names.Elements[2 * i + 1]));
        }

        [Fact]
        public void AttachedFilesAreNamedInTheTreeAndListedAsAssociatedFiles()
        {
            File.WriteAllText(Path("invoice.xml"), "<invoice>1</invoice>");
            File.WriteAllText(Path("notes.txt"), "notes");
            var document = Open(MakePdf("in.pdf", 1));
            Tools.AttachFileToPdf(document, "invoice.xml", "Alternative", "first invoice", "text/xml", Path("invoice.xml"));
            Tools.AttachFileToPdf(document, "notes.txt", "Supplement", "notes", "text/plain", Path("notes.txt"));
            // The file is rewritten before the second attachment under the same name, so the saved
            // content shows which attachment was kept.
            File.WriteAllText(Path("invoice.xml"), "<invoice>2</invoice>");
            Tools.AttachFileToPdf(document, "invoice.xml", "Alternative", "Invoice", "text/xml", Path("invoice.xml"));
            document.Save(Path("attached.pdf"));

            var saved = Read(Path("attached.pdf"));
            var files = EmbeddedFiles(saved);
            // The name tree keeps one entry per name, the latest, while /AF below keeps all three
            // attachments in call order.
            Assert.Equal(new[] { "invoice.xml", "notes.txt" }, files.Keys);
            var invoice = files["invoice.xml"];
            Assert.Equal(("/Alternative", "invoice.xml", "invoice.xml", "Invoice"), (invoice.Elements.GetName("/AFRelationship"),
                invoice.Elements.GetString("/F"), invoice.Elements.GetString("/UF"), invoice.Elements.GetString("/Desc")));
            var embedded = invoice.Elements.GetDictionary("/EF");
            var stream = Resolve(embedded.Elements["/F"]);
            // /F and /UF of the embedded-file dictionary point to one shared stream.
            Assert.Same(stream, Resolve(embedded.Elements["/UF"]));
            Assert.Equal("<invoice>2</invoice>", System.Text.Encoding.UTF8.GetString(stream.Stream.UnfilteredValue));
            Assert.Equal("/EmbeddedFile", stream.Elements.GetName("/Type"));
            // The MIME type is stored as a PDF name, hence the leading slash.
            Assert.Equal("/text/xml", stream.Elements.GetName("/Subtype"));
            var parameters = stream.Elements.GetDictionary("/Params");
            // 20 is the byte length of the second invoice text.
            Assert.Equal(20, parameters.Elements.GetInteger("/Size"));
            Assert.Equal(DateTime.Today, parameters.Elements.GetDateTime("/CreationDate", DateTime.MinValue).Date);
            Assert.Equal(DateTime.Today, parameters.Elements.GetDateTime("/ModDate", DateTime.MinValue).Date);

            var associated = saved.Internals.Catalog.Elements.GetArray("/AF").Elements.Select(Resolve).ToList();
            Assert.Equal(3, associated.Count);
            Assert.Same(invoice, associated[2]);
            Assert.Same(files["notes.txt"], associated[1]);
        }

        [Fact]
        public void AttachingAppendsToAnAssociatedFilesArrayHeldAsAnIndirectObject()
        {
            File.WriteAllText(Path("invoice.xml"), "<invoice/>");
            // Stores /AF as an indirect array before Tools runs. This shows that the attachment is
            // appended to the existing array rather than replacing it.
            var document = Open(MakePdf("in.pdf", 1, change: pdf =>
            {
                var associated = new PdfArray(pdf);
                pdf.Internals.AddObject(associated);
                pdf.Internals.Catalog.Elements["/AF"] = associated.Reference;
            }));
            Tools.AttachFileToPdf(document, "invoice.xml", "Data", "Invoice", "text/xml", Path("invoice.xml"));
            document.Save(Path("attached.pdf"));

            var saved = Read(Path("attached.pdf"));
            Assert.Same(EmbeddedFiles(saved)["invoice.xml"], Resolve(saved.Internals.Catalog.Elements.GetArray("/AF").Elements.Single()));
        }

        /// <summary>
        /// An embedded file as a PDF holds it: a file specification with the file's stream.
        /// </summary>
        static PdfDictionary FileSpecification(PdfDocument document, string file, string content)
        {
            var stream = new PdfDictionary(document);
            stream.CreateStream(System.Text.Encoding.UTF8.GetBytes(content));
            // Registered as an indirect object so the /EF entry can refer to it by reference.
            document.Internals.AddObject(stream);
            var embedded = new PdfDictionary(document);
            embedded.Elements["/F"] = stream.Reference;
            var specification = new PdfDictionary(document);
            specification.Elements.SetString("/F", file);
            specification.Elements["/EF"] = embedded;
            return specification;
        }

        /// <summary>
        /// Builds the flat array of alternating keys and specifications that a name tree node
        /// holds.
        /// </summary>
        static PdfArray Names(PdfDocument document, params (string Key, PdfDictionary Specification)[] entries)
        {
            var names = new PdfArray(document);
            foreach (var (key, specification) in entries)
            {
                names.Elements.Add(new PdfString(key));
                names.Elements.Add(specification);
            }
            return names;
        }

        /// <summary>
        /// Installs the given tree as the catalog's /Names /EmbeddedFiles entry while MakePdf
        /// builds the file.
        /// </summary>
        static Action<PdfDocument> WithTree(Func<PdfDocument, PdfDictionary> tree) => document =>
        {
            var names = new PdfDictionary(document);
            names.Elements["/EmbeddedFiles"] = tree(document);
            document.Internals.Catalog.Elements["/Names"] = names;
        };

        [Fact]
        public void ExtractEmbeddedFilesWritesEveryFileOfTheTreeAndItsKids()
        {
            string pdf = MakePdf("tree.pdf", 1, change: WithTree(document =>
            {
                var kid = new PdfDictionary(document);
                kid.Elements["/Names"] = Names(document, ("b", FileSpecification(document, "b.txt", "kid file")));
                var root = new PdfDictionary(document);
                root.Elements["/Names"] = Names(document, ("a", FileSpecification(document, "a.txt", "root file")));
                // The root holds one file itself and one more under a kid node, so extraction must
                // follow /Kids.
                root.Elements["/Kids"] = new PdfArray(document, kid);
                return root;
            }));
            // Each file is written into the target folder under the /F name from its
            // specification.
            Tools.ExtractEmbeddedFiles(Open(pdf), Path("out"));
            Assert.Equal("root file", File.ReadAllText(Path("out/a.txt")));
            Assert.Equal("kid file", File.ReadAllText(Path("out/b.txt")));

            // A PDF without embedded files leaves the target folder uncreated.
            Tools.ExtractEmbeddedFiles(Open(MakePdf("plain.pdf", 1)), Path("none"));
            Assert.False(Directory.Exists(Path("none")));
        }

        [Fact]
        public void ExtractEmbeddedFilesRefusesNamesOutsideTheFolder()
        {
            string pdf = MakePdf("evil.pdf", 1, change: WithTree(document =>
            {
                var root = new PdfDictionary(document);
                root.Elements["/Names"] = Names(document, ("x", FileSpecification(document, "../evil.txt", "outside")));
                return root;
            }));
            // A name that climbs out of the target folder is refused with java.io.IOException, and
            // nothing is written beside that folder.
            Assert.Throws<java.io.IOException>(() => Tools.ExtractEmbeddedFiles(Open(pdf), Path("out")));
            Assert.False(File.Exists(Path("evil.txt")));
        }

        [Fact]
        public void AttachmentsRoundTripThroughTools()
        {
            File.WriteAllText(Path("invoice.xml"), "<invoice/>");
            var document = Open(MakePdf("in.pdf", 1));
            Tools.AttachFileToPdf(document, "invoice.xml", "Data", "Invoice", "text/xml", Path("invoice.xml"));
            // Attaching before setting the conformance level still yields a file whose attachment
            // extracts unchanged and whose metadata carries the ZUGFeRD level.
            Tools.SetConformanceLevelToA3(document, Tools.ZugferdMode.eZugferd);
            document.Save(Path("zugferd.pdf"));
            Tools.ExtractEmbeddedFiles(Open(Path("zugferd.pdf")), Path("out"));
            Assert.Equal("<invoice/>", File.ReadAllText(Path("out/invoice.xml")));
            Assert.Equal("COMFORT", Property(Metadata(Path("zugferd.pdf")), Zugferd, "ConformanceLevel"));
        }
    }
}
