/*
 * Wraps a PDFBox PDDocument so callers can open, count pages, save, close and cut out page ranges,
 * and combines several wrapped documents into one. Every Document method other than Open and the
 * constructor reads m_Document, so it must first be set by Open, ExtractPages or Merge.
 */
namespace Ralvolio.PdfTools
{
    public class Document
    {
        /// <summary>
        /// Null after the parameterless constructor, so Close, Save, GetPageCount or ExtractPages
        /// called before Open throw; internal so Tools can reach the PDFBox object directly.
        /// </summary>
        internal org.apache.pdfbox.pdmodel.PDDocument m_Document;

        public Document()
        {
        }

        public void Open(string path)
        {
            java.io.File file = new java.io.File(path);
            m_Document = org.apache.pdfbox.Loader.loadPDF(file);
        }

        public void Close()
        {
            m_Document.close();
        }

        public int GetPageCount()
        {
            return m_Document.getPages().getCount();
        }

        public void Save(string path)
        {
            m_Document.save(path);
        }

        public Document ExtractPages(int fromPage, int toPage)
        {
            // PDFBox counts pages from 1 and includes both ends, so ExtractPages(2, 4) copies
            // three pages into a new document.
            org.apache.pdfbox.multipdf.PageExtractor extractor = new org.apache.pdfbox.multipdf.PageExtractor(m_Document, fromPage, toPage);
            return new Document { m_Document = extractor.extract() };
        }
    }

    /// <summary>
    /// Appends every added document into one empty PDDocument created up front. Merge wraps that
    /// same object without copying, so later AddDocument calls also change a Document already
    /// returned.
    /// </summary>
    public class DocumentMerger
    {
        org.apache.pdfbox.multipdf.PDFMergerUtility m_Merger;
        org.apache.pdfbox.pdmodel.PDDocument m_Document;

        public DocumentMerger()
        {
            m_Merger = new org.apache.pdfbox.multipdf.PDFMergerUtility();
            m_Document = new org.apache.pdfbox.pdmodel.PDDocument();
        }

        public void AddDocument(Document docToMerge)
        {
            m_Merger.appendDocument(m_Document, docToMerge.m_Document);
        }

        public Document Merge()
        {
            return new Document { m_Document = m_Document };
        }
    }
}
