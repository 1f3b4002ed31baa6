// Stand-in for the org.apache.xmpbox members that Ralvolio.PdfTools calls: XMP schemas with
// text, array and structured properties, serialized as RDF/XML with System.Xml.Linq.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using org.apache.xmpbox.schema;
using org.apache.xmpbox.type;

namespace org.apache.xmpbox
{
    public class XMPMetadata
    {
        internal readonly List<XMPSchema> m_Schemas = new List<XMPSchema>();

        public static XMPMetadata createXMPMetadata() => new XMPMetadata();

        public void addSchema(XMPSchema schema) => m_Schemas.Add(schema);

        public DublinCoreSchema createAndAddDublinCoreSchema()
        {
            var schema = new DublinCoreSchema(this);
            addSchema(schema);
            return schema;
        }

        public XMPBasicSchema createAndAddXMPBasicSchema()
        {
            var schema = new XMPBasicSchema(this);
            addSchema(schema);
            return schema;
        }
    }
}

namespace org.apache.xmpbox.type
{
    /// <summary>
    /// The real xmpbox Cardinality also has Simple and Alt; this stub has only Bag and Seq, and
    /// ArrayProperty writes the chosen name as the rdf container element.
    /// </summary>
    public enum Cardinality
    {
        Bag,
        Seq
    }

    public class Attribute
    {
        internal readonly string m_Namespace;
        internal readonly string m_Name;
        internal readonly string m_Value;

        public Attribute(string namespaceURI, string name, string value)
        {
            m_Namespace = namespaceURI;
            m_Name = name;
            m_Value = value;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class StructuredTypeAttribute : System.Attribute
    {
        public string preferedPrefix { get; set; }
        public string @namespace { get; set; }
    }

    /// <summary>
    /// A property: its namespace, prefix and name, and its attributes.
    /// </summary>
    public abstract class AbstractField
    {
        internal readonly string m_Namespace;
        internal readonly string m_Prefix;
        internal readonly string m_Name;
        internal readonly List<Attribute> m_Attributes = new List<Attribute>();

        protected AbstractField(string namespaceURI, string prefix, string propertyName)
        {
            m_Namespace = namespaceURI;
            m_Prefix = prefix;
            m_Name = propertyName;
        }

        /// <summary>
        /// Attributes are only appended here, so setting one name twice keeps both entries, and
        /// XmlAttributes then gives two XAttributes of the same name, which LINQ to XML rejects
        /// when the element is built. The xmpbox class keeps attributes by name, so a second one
        /// replaces the first.
        /// </summary>
        public void setAttribute(Attribute attribute) => m_Attributes.Add(attribute);

        /// <summary>
        /// The property's XML, as an element of its own or as an item of an array.
        /// </summary>
        internal abstract XElement ToXml(XName name);

        internal XName Name => XNamespace.Get(m_Namespace) + m_Name;

        internal virtual IEnumerable<AbstractField> Fields => Enumerable.Empty<AbstractField>();

        /// <summary>
        /// parseType belongs to RDF's own syntax, so it is written in the rdf namespace.
        /// </summary>
        internal IEnumerable<XAttribute> XmlAttributes => m_Attributes.Select(attribute => new XAttribute(
            (attribute.m_Name == "parseType" ? RdfSyntax.Rdf : XNamespace.Get(attribute.m_Namespace)) + attribute.m_Name, attribute.m_Value));
    }

    public class TextType : AbstractField
    {
        internal readonly string m_Value;

        /// <summary>
        /// Any value is accepted here, turned to text with ToString, and null stays null. The
        /// xmpbox TextType throws IllegalArgumentException when the value is not a String.
        /// </summary>
        public TextType(XMPMetadata metadata, string namespaceURI, string prefix, string propertyName, object value)
            : base(namespaceURI, prefix, propertyName)
        {
            m_Value = value?.ToString();
        }

        internal override XElement ToXml(XName name) => new XElement(name, XmlAttributes, m_Value);
    }

    public class ChoiceType : TextType
    {
        public ChoiceType(XMPMetadata metadata, string namespaceURI, string prefix, string propertyName, object value)
            : base(metadata, namespaceURI, prefix, propertyName, value) { }
    }

    public class ArrayProperty : AbstractField
    {
        private readonly Cardinality m_Cardinality;
        private readonly List<AbstractField> m_Items = new List<AbstractField>();

        public ArrayProperty(XMPMetadata metadata, string namespaceURI, string prefix, string propertyName, Cardinality cardinality)
            : base(namespaceURI, prefix, propertyName)
        {
            m_Cardinality = cardinality;
        }

        public void addProperty(AbstractField item) => m_Items.Add(item);

        internal override IEnumerable<AbstractField> Fields => m_Items;

        internal override XElement ToXml(XName name) => new XElement(name, XmlAttributes,
            new XElement(RdfSyntax.Rdf + m_Cardinality.ToString(), m_Items.Select(item => item.ToXml(RdfSyntax.Rdf + "li"))));
    }

    public class DefinedStructuredType : AbstractField
    {
        private readonly List<AbstractField> m_Fields = new List<AbstractField>();

        public DefinedStructuredType(XMPMetadata metadata, string namespaceURI, string prefix, string propertyName)
            : base(namespaceURI, prefix, propertyName) { }

        public void addProperty(AbstractField field) => m_Fields.Add(field);

        internal override IEnumerable<AbstractField> Fields => m_Fields;

        internal override XElement ToXml(XName name) => new XElement(name, XmlAttributes, m_Fields.Select(field => field.ToXml(field.Name)));
    }
}

namespace org.apache.xmpbox.schema
{
    /// <summary>
    /// The properties of one namespace, written as one rdf:Description.
    /// </summary>
    public class XMPSchema
    {
        private readonly XMPMetadata m_Metadata;
        private readonly string m_Namespace;
        private readonly string m_Prefix;
        internal string m_About = "";
        internal readonly Dictionary<string, string> m_Namespaces = new Dictionary<string, string>();
        internal readonly List<AbstractField> m_Properties = new List<AbstractField>();

        public XMPSchema(XMPMetadata metadata, string namespaceURI, string prefix, string name)
        {
            m_Metadata = metadata;
            m_Namespace = namespaceURI;
            m_Prefix = prefix;
            addNamespace(namespaceURI, prefix);
        }

        public XMPMetadata getMetadata() => m_Metadata;

        public string getNamespace() => m_Namespace;

        public string getPrefix() => m_Prefix;

        public void setAboutAsSimple(string about) => m_About = about;

        public void addNamespace(string namespaceURI, string prefix) => m_Namespaces[namespaceURI] = prefix;

        public ArrayProperty createArrayProperty(string propertyName, Cardinality cardinality) =>
            new ArrayProperty(m_Metadata, m_Namespace, m_Prefix, propertyName, cardinality);

        /// <summary>
        /// A property of the same name is replaced.
        /// </summary>
        public void addProperty(AbstractField property)
        {
            m_Properties.RemoveAll(existing => existing.m_Namespace == property.m_Namespace && existing.m_Name == property.m_Name);
            m_Properties.Add(property);
        }

        public void setTextPropertyValue(string propertyName, string value) =>
            addProperty(new TextType(m_Metadata, m_Namespace, m_Prefix, propertyName, value));
    }

    public class PDFAIdentificationSchema : XMPSchema
    {
        public PDFAIdentificationSchema(XMPMetadata metadata)
            : base(metadata, "http://www.aiim.org/pdfa/ns/id/", "pdfaid", "PDF/A ID Schema") { }

        public void setConformance(string conformance) => setTextPropertyValue("conformance", conformance);

        public void setPart(java.lang.Integer part) => setTextPropertyValue("part", part.ToString());
    }

    public class PDFAExtensionSchema : XMPSchema
    {
        public PDFAExtensionSchema(XMPMetadata metadata)
            : base(metadata, "http://www.aiim.org/pdfa/ns/extension/", "pdfaExtension", "PDF/A Extension Schema") { }
    }

    public class DublinCoreSchema : XMPSchema
    {
        public DublinCoreSchema(XMPMetadata metadata)
            : base(metadata, "http://purl.org/dc/elements/1.1/", "dc", "Dublin Core Schema") { }
    }

    public class XMPBasicSchema : XMPSchema
    {
        public XMPBasicSchema(XMPMetadata metadata)
            : base(metadata, "http://ns.adobe.com/xap/1.0/", "xmp", "XMP Basic Schema") { }
    }
}

namespace org.apache.xmpbox.xml
{
    public class XmpSerializer
    {
        /// <summary>
        /// Writes x:xmpmeta with one rdf:Description a schema, each declaring the prefixes of the
        /// namespaces its properties use; withXpacket wraps it in the xpacket processing
        /// instructions.
        /// </summary>
        public void serialize(XMPMetadata metadata, java.io.OutputStream os, bool withXpacket)
        {
            var rdf = new XElement(type.RdfSyntax.Rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", type.RdfSyntax.Rdf.NamespaceName));
            foreach (var schema in metadata.m_Schemas)
            {
                var namespaces = new Dictionary<string, string>(schema.m_Namespaces);
                foreach (var field in schema.m_Properties.SelectMany(Flatten))
                {
                    namespaces.TryAdd(field.m_Namespace, field.m_Prefix);
                }
                rdf.Add(new XElement(type.RdfSyntax.Rdf + "Description",
                    new XAttribute(type.RdfSyntax.Rdf + "about", schema.m_About),
                    namespaces.Select(ns => new XAttribute(XNamespace.Xmlns + ns.Value, ns.Key)),
                    schema.m_Properties.Select(property => property.ToXml(property.Name))));
            }
            XNamespace x = "adobe:ns:meta/";
            var content = new List<object> { new XElement(x + "xmpmeta", new XAttribute(XNamespace.Xmlns + "x", x.NamespaceName), rdf) };
            if (withXpacket)
            {
                content.Insert(0, new XProcessingInstruction("xpacket", "begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\""));
                content.Add(new XProcessingInstruction("xpacket", "end=\"w\""));
            }
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false };
            using (var writer = XmlWriter.Create(os.Stream, settings))
            {
                new XDocument(content.ToArray()).Save(writer);
            }
        }

        private static IEnumerable<AbstractField> Flatten(AbstractField field) => new[] { field }.Concat(field.Fields.SelectMany(Flatten));
    }
}

namespace org.apache.xmpbox.type
{
    internal static class RdfSyntax
    {
        internal static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
    }
}
