// Stand-in for the org.apache.pdfbox document members that Ralvolio.PdfTools calls (loading,
// pages, saving, the catalog, metadata, embedded files, page extraction and merging), handing the
// PDF file work on to PDFsharp.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using org.apache.pdfbox.cos;
using org.apache.pdfbox.pdmodel;
using org.apache.pdfbox.pdmodel.common;
using org.apache.pdfbox.pdmodel.common.filespecification;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace org.apache.pdfbox
{
    public static class Loader
    {
        /// <summary>
        /// A missing or unreadable file throws the .NET IOException types here, not
        /// java.io.IOException as PDFBox's loader does.
        /// </summary>
        public static PDDocument loadPDF(java.io.File file) => new PDDocument(File.ReadAllBytes(file.m_Path));
    }
}

namespace org.apache.pdfbox.pdmodel
{
    /// <summary>
    /// A document open for changes. PDFsharp imports pages only from documents opened for import,
    /// so each page is also kept as a page of such a document, to hand on to other documents.
    /// </summary>
    public class PDDocument
    {
        internal readonly PdfDocument m_Document;
        private readonly PdfDocument m_ImportSource;
        private readonly List<PdfPage> m_ImportablePages;
        internal byte[] m_Metadata;

        public PDDocument()
        {
            m_Document = new PdfDocument();
            m_ImportablePages = new List<PdfPage>();
        }

        internal PDDocument(byte[] pdf)
        {
            m_Document = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Modify);
            m_ImportSource = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import);
            m_ImportablePages = m_ImportSource.Pages.Cast<PdfPage>().ToList();
        }

        public PDPageTree getPages() => new PDPageTree(m_Document);

        public PDDocumentCatalog getDocumentCatalog() => new PDDocumentCatalog(this);

        /// <summary>
        /// PDFsharp writes XMP metadata of its own on saving; metadata set here is added to the
        /// saved file as a further revision whose catalog names it.
        /// </summary>
        public void save(string fileName)
        {
            var saved = new MemoryStream();
            m_Document.Save(saved, false);
            byte[] pdf = saved.ToArray();
            File.WriteAllBytes(fileName, m_Metadata == null ? pdf : MetadataRevision.Append(pdf, m_Metadata));
        }

        public void close()
        {
            m_Document.Dispose();
            m_ImportSource?.Dispose();
        }

        internal PdfPage ImportablePage(int index) => m_ImportablePages[index];

        internal void AppendPage(PdfPage importablePage)
        {
            m_Document.AddPage(importablePage);
            m_ImportablePages.Add(importablePage);
        }
    }

    public class PDPageTree
    {
        private readonly PdfDocument m_Document;

        internal PDPageTree(PdfDocument document)
        {
            m_Document = document;
        }

        public int getCount() => m_Document.PageCount;
    }

    public class PDDocumentCatalog
    {
        private readonly PDDocument m_Document;

        internal PDDocumentCatalog(PDDocument document)
        {
            m_Document = document;
        }

        public COSDictionary getCOSObject() => new COSDictionary(m_Document.m_Document.Internals.Catalog);

        /// <summary>
        /// Nothing is written to the catalog now, and /Metadata appears only in the file that save
        /// writes. PDFBox sets the catalog entry at once.
        /// </summary>
        public void setMetadata(PDMetadata metadata) => m_Document.m_Metadata = metadata.m_Xmp;

        public void setNames(PDDocumentNameDictionary names) => getCOSObject().setItem("Names", names.m_Dictionary);
    }

    public class PDDocumentNameDictionary
    {
        internal readonly COSDictionary m_Dictionary;

        public PDDocumentNameDictionary(PDDocumentCatalog catalog)
        {
            m_Dictionary = catalog.getCOSObject().getDictionaryObject(COSName.getPDFName("Names")) as COSDictionary ?? new COSDictionary();
        }

        public PDEmbeddedFilesNameTreeNode getEmbeddedFiles() =>
            m_Dictionary.getDictionaryObject(COSName.getPDFName("EmbeddedFiles")) is COSDictionary tree ? new PDEmbeddedFilesNameTreeNode(tree) : null;

        public void setEmbeddedFiles(PDEmbeddedFilesNameTreeNode embeddedFiles) => m_Dictionary.setItem("EmbeddedFiles", embeddedFiles.m_Node);
    }

    /// <summary>
    /// A node of the embedded files name tree: its /Names pairs and its /Kids.
    /// </summary>
    public class PDEmbeddedFilesNameTreeNode
    {
        internal readonly COSDictionary m_Node;

        public PDEmbeddedFilesNameTreeNode() : this(new COSDictionary()) { }

        internal PDEmbeddedFilesNameTreeNode(COSDictionary node)
        {
            m_Node = node;
        }

        public java.util.Map getNames()
        {
            if (m_Node.getDictionaryObject(COSName.getPDFName("Names")) is not COSArray names)
            {
                return null;
            }
            var map = new java.util.HashMap();
            var items = names.m_Array.Elements;
            for (int i = 0; i + 1 < items.Count; i += 2)
            {
                map.put(((PdfString)items[i]).Value, new PDComplexFileSpecification((COSDictionary)COSBase.Wrap(items[i + 1])));
            }
            return map;
        }

        /// <summary>
        /// A name tree keeps its names sorted.
        /// </summary>
        public void setNames(java.util.Map names)
        {
            var array = new COSArray();
            var entries = ((java.util.HashMap)names).m_Entries;
            foreach (var name in entries.Keys.Cast<string>().OrderBy(name => name, System.StringComparer.Ordinal))
            {
                array.m_Array.Elements.Add(new PdfString(name));
                array.add((COSObjectable)entries[name]);
            }
            m_Node.setItem("Names", array);
        }

        public java.util.List getKids()
        {
            if (m_Node.getDictionaryObject(COSName.getPDFName("Kids")) is not COSArray kids)
            {
                return null;
            }
            var list = new java.util.ArrayList();
            list.m_Items.AddRange(kids.m_Array.Elements.Select(kid => new PDEmbeddedFilesNameTreeNode((COSDictionary)COSBase.Wrap(kid))));
            return list;
        }
    }

    /// <summary>
    /// Adds a revision to a saved PDF (an incremental update): the metadata stream and the catalog
    /// naming it, with their cross-reference section and a trailer pointing back to the one before.
    /// </summary>
    internal static class MetadataRevision
    {
        internal static byte[] Append(byte[] pdf, byte[] xmp)
        {
            var latin1 = Encoding.Latin1;
            string text = latin1.GetString(pdf);
            int previousXref = int.Parse(Regex.Match(text, @"startxref\s+(\d+)\s+%%EOF\s*$").Groups[1].Value);
            string trailer = Regex.Match(text.Substring(previousXref), @"trailer\s*(<<.*?>>)", RegexOptions.Singleline).Groups[1].Value;
            int size = int.Parse(Regex.Match(trailer, @"/Size\s+(\d+)").Groups[1].Value);
            int root = int.Parse(Regex.Match(trailer, @"/Root\s+(\d+)\s+0\s+R").Groups[1].Value);

            // The catalog's entry in the cross-reference table gives where its object starts.
            var table = Regex.Match(text.Substring(previousXref), @"^xref\s+(\d+)\s+\d+\s+");
            var entries = Regex.Matches(text.Substring(previousXref + table.Length), @"(\d{10}) \d{5} [nf]");
            int catalogStart = int.Parse(entries[root - int.Parse(table.Groups[1].Value)].Groups[1].Value);
            var catalogObject = Regex.Match(text.Substring(catalogStart), @"obj\s*(.*?)\s*endobj", RegexOptions.Singleline);
            string catalog = Regex.Replace(catalogObject.Groups[1].Value, @"/Metadata\s+\d+\s+\d+\s+R", "");
            catalog = "<</Metadata " + size + " 0 R" + catalog.Substring(2);

            var revision = new MemoryStream();
            revision.Write(pdf);
            void Write(string part) => revision.Write(latin1.GetBytes(part));
            long metadataOffset = revision.Length + 1;
            Write($"\n{size} 0 obj\n<</Type/Metadata/Subtype/XML/Length {xmp.Length}>>\nstream\n");
            revision.Write(xmp);
            Write("\nendstream\nendobj\n");
            long catalogOffset = revision.Length;
            Write($"{root} 0 obj\n{catalog}\nendobj\n");
            long xref = revision.Length;
            Write($"xref\n{root} 1\n{catalogOffset:D10} 00000 n \n{size} 1\n{metadataOffset:D10} 00000 n \n");
            string newTrailer = Regex.Replace(trailer, @"/Size\s+\d+", $"/Size {size + 1}/Prev {previousXref}");
            Write($"trailer\n{newTrailer}\nstartxref\n{xref}\n%%EOF\n");
            return revision.ToArray();
        }
    }
}

namespace org.apache.pdfbox.pdmodel.common
{
    public interface COSObjectable
    {
        COSBase getCOSObject();
    }

    public class PDMetadata
    {
        internal byte[] m_Xmp;

        /// <summary>
        /// The document argument is ignored and no stream is made, and the XMP bytes are only held
        /// until PDDocument.save. In PDFBox, PDMetadata is a stream created in that document.
        /// </summary>
        public PDMetadata(PDDocument document)
        {
        }

        public void importXMPMetadata(byte[] xmp)
        {
            m_Xmp = xmp;
        }
    }
}

namespace org.apache.pdfbox.pdmodel.common.filespecification
{
    public class PDComplexFileSpecification : COSObjectable
    {
        private readonly COSDictionary m_Dictionary;

        public PDComplexFileSpecification() : this(new COSDictionary())
        {
            m_Dictionary.setName(COSName.getPDFName("Type"), "Filespec");
        }

        internal PDComplexFileSpecification(COSDictionary dictionary)
        {
            m_Dictionary = dictionary;
        }

        COSBase COSObjectable.getCOSObject() => m_Dictionary;

        public COSDictionary getCOSObject() => m_Dictionary;

        public void setFile(string file) => m_Dictionary.setString(COSName.F, file);

        public string getFile() => (m_Dictionary.m_Dictionary.Elements["/F"] as PdfString)?.Value;

        /// <summary>
        /// The file specification becomes an object of the embedded file's document, so the
        /// name tree and the associated files share it.
        /// </summary>
        public void setEmbeddedFile(PDEmbeddedFile file)
        {
            var embeddedFiles = m_Dictionary.getDictionaryObject(COSName.EF) as COSDictionary ?? new COSDictionary();
            embeddedFiles.setItem(COSName.F, file.m_Stream);
            m_Dictionary.setItem(COSName.EF, embeddedFiles);
            if (!m_Dictionary.m_Dictionary.IsIndirect)
            {
                file.m_Stream.m_Dictionary.Owner.Internals.AddObject(m_Dictionary.m_Dictionary);
            }
        }

        public PDEmbeddedFile getEmbeddedFile() => EmbeddedFile(COSName.F);

        public PDEmbeddedFile getEmbeddedFileUnicode() => EmbeddedFile(COSName.UF);

        public PDEmbeddedFile getEmbeddedFileDos() => EmbeddedFile(COSName.getPDFName("DOS"));

        public PDEmbeddedFile getEmbeddedFileMac() => EmbeddedFile(COSName.getPDFName("Mac"));

        public PDEmbeddedFile getEmbeddedFileUnix() => EmbeddedFile(COSName.getPDFName("Unix"));

        private PDEmbeddedFile EmbeddedFile(COSName key) =>
            (m_Dictionary.getDictionaryObject(COSName.EF) as COSDictionary)?.getDictionaryObject(key) is COSDictionary stream ? new PDEmbeddedFile(stream) : null;
    }

    /// <summary>
    /// An embedded file stream, with its subtype and its /Params (size and dates).
    /// </summary>
    public class PDEmbeddedFile
    {
        internal readonly COSDictionary m_Stream;

        public PDEmbeddedFile(PDDocument document, java.io.InputStream input)
        {
            var stream = new PdfDictionary(document.m_Document);
            stream.CreateStream(input.ReadAll());
            stream.Elements.SetName("/Type", "/EmbeddedFile");
            document.m_Document.Internals.AddObject(stream);
            m_Stream = new COSDictionary(stream);
        }

        internal PDEmbeddedFile(COSDictionary stream)
        {
            m_Stream = stream;
        }

        public void setSubtype(string mimeType) => m_Stream.setName(COSName.getPDFName("Subtype"), mimeType);

        public void setSize(int size) => Params().Elements.SetInteger("/Size", size);

        public void setCreationDate(java.util.Calendar date) => Params().Elements.SetDateTime("/CreationDate", date.m_Time);

        public void setModDate(java.util.Calendar date) => Params().Elements.SetDateTime("/ModDate", date.m_Time);

        public byte[] toByteArray() => m_Stream.m_Dictionary.Stream.UnfilteredValue;

        private PdfDictionary Params()
        {
            var parameters = m_Stream.m_Dictionary.Elements.GetDictionary("/Params");
            if (parameters == null)
            {
                parameters = new PdfDictionary();
                m_Stream.m_Dictionary.Elements["/Params"] = parameters;
            }
            return parameters;
        }
    }
}

namespace org.apache.pdfbox.multipdf
{
    /// <summary>
    /// Pages counted from 1, both ends included; an end past the last page stops at the last.
    /// </summary>
    public class PageExtractor
    {
        private readonly PDDocument m_Source;
        private readonly int m_StartPage;
        private readonly int m_EndPage;

        public PageExtractor(PDDocument sourceDocument, int startPage, int endPage)
        {
            m_Source = sourceDocument;
            m_StartPage = startPage;
            m_EndPage = endPage;
        }

        public PDDocument extract()
        {
            var extracted = new PDDocument();
            for (int page = m_StartPage; page <= System.Math.Min(m_EndPage, m_Source.getPages().getCount()); page++)
            {
                // Pages come from the copy read when the source was loaded, so changes made to the
                // source document since then are not carried over. PDFBox takes the pages as they
                // are now.
                extracted.AppendPage(m_Source.ImportablePage(page - 1));
            }
            return extracted;
        }
    }

    public class PDFMergerUtility
    {
        /// <summary>
        /// Only the pages are added here. PDFBox's appendDocument also merges catalog content of
        /// the source, such as outlines, form fields and the names dictionary.
        /// </summary>
        public void appendDocument(PDDocument destination, PDDocument source)
        {
            for (int page = 0; page < source.getPages().getCount(); page++)
            {
                destination.AppendPage(source.ImportablePage(page));
            }
        }
    }
}
