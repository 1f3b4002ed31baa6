/*
 * Applies an XSLT stylesheet, compiled once in the constructor, to XML input. Transform is a
 * template method: subclasses supply the reader over the input, the writer for the result, and a
 * hook that hands the result back through output after both have been disposed.
 * FileXmlTransformator reads and writes files, so output holds a path. StringXmlTransformator
 * reads a string and buffers the result in memory, then returns that buffer's text through output.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace Ralvolio.Core
{
    public abstract class XmlTransformator
    {
        readonly XslCompiledTransform m_XslCompiledTransform;

        protected abstract XmlReader DoCreateXmlReader(string xmlData);

        protected abstract XmlWriter DoCreateXmlWriter(string output);

        protected abstract void RetrieveOutput(ref string output);

        public XmlTransformator(string xslStyleSheetFilePath)

        {
            m_XslCompiledTransform = new XslCompiledTransform();
            // Load throws on a missing or invalid stylesheet, so an unusable stylesheet fails
            // construction rather than Transform.
            m_XslCompiledTransform.Load(xslStyleSheetFilePath);
        }

        public Result Transform(string xmlData, ref string output)
        {
            Result transformResult = new Result();

            // Reader and writer are disposed before RetrieveOutput runs, so the writer has flushed
            // everything into its target by then.
            using (XmlReader reader = DoCreateXmlReader(xmlData))
            using (XmlWriter writer = DoCreateXmlWriter(output))
            {
                try
                {
                    // Transform the data and send it to the output writer.
                    m_XslCompiledTransform.Transform(reader, writer);
                }
                catch (XsltException ex)
                {
                    // Only XsltException is turned into a failed Result; returning here still
                    // disposes reader and writer but skips RetrieveOutput, so output keeps its
                    // incoming value. Other exceptions, such as malformed input XML, propagate to
                    // the caller.
                    transformResult.IsSuccessful = false;
                    transformResult.Message = ex.Message;
                    return transformResult;
                }
            }
            RetrieveOutput(ref output);

            return transformResult;
        }

        public class Result
        {
            public bool IsSuccessful { get; set; }
            public string Message { get; set; }

            public Result()
            {
                IsSuccessful = true;
                Message = string.Empty;
            }
        }
    }

    public class FileXmlTransformator : XmlTransformator
    {
        public FileXmlTransformator(string xslStyleSheetFilePath) : base(xslStyleSheetFilePath)
        { }

        protected override XmlReader DoCreateXmlReader(string xmlFile)
        {
            return XmlReader.Create(xmlFile);
        }

        protected override XmlWriter DoCreateXmlWriter(string outputFilePath)
        {
            // UTF8Encoding(false) makes the output file start without a byte order mark.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
               {
                   Encoding = new UTF8Encoding(false)
               };
            return XmlWriter.Create(outputFilePath, xmlWriterSettings);
        }

        protected override void RetrieveOutput(ref string outputFilePath)
        {
        }
    }

    public class Utf8StringWriter : StringWriter
    {
        // Use UTF8 encoding but write no BOM to the string
        public override Encoding Encoding
        {
            // XmlWriter takes its declared encoding from this property, so the XML declaration
            // reads utf-8 instead of the utf-16 a plain StringWriter would report.
            get { return Encoding.UTF8; }
        }
    }

    public class StringXmlTransformator : XmlTransformator
    {
        /// <summary>
        /// Set by DoCreateXmlWriter and read by RetrieveOutput within one Transform call, so two
        /// concurrent Transform calls on one instance would overwrite each other's buffer.
        /// </summary>
        Utf8StringWriter m_Utf8StringWriter;

        public StringXmlTransformator(string xslStyleSheetFilePath) : base(xslStyleSheetFilePath)
        { }

        protected override XmlReader DoCreateXmlReader(string xmlString)
        {
            return XmlReader.Create(new StringReader(xmlString));
        }

        /// <summary>
        /// The incoming outputString is ignored; the result comes only from the new buffer.
        /// </summary>
        protected override XmlWriter DoCreateXmlWriter(string outputString)
        {
            m_Utf8StringWriter = new Utf8StringWriter();
            return XmlWriter.Create(m_Utf8StringWriter);
        }

        protected override void RetrieveOutput(ref string output)
        {
            output = m_Utf8StringWriter.ToString();
        }
    }
}
