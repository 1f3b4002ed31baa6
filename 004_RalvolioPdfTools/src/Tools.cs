/*
 * Adds PDF/A-3 features to a Document by working directly on its PDFBox object.
 * SetConformanceLevelToA3 builds new XMP metadata with PDF/A identification and, if asked, a
 * ZUGFeRD or Factur-X invoice schema plus the PDF/A extension schema that declares that schema's
 * properties. AttachFileToPdf reads a file into memory and PDFAttachGenericFile embeds it: it
 * registers the file in the catalog's embedded-files name tree and in the AF array.
 * ExtractEmbeddedFiles walks the name tree recursively and writes each embedded stream into a
 * directory, refusing names that resolve outside it.
 */
using System;
using System.Linq;
using org.apache.pdfbox.cos;
using org.apache.pdfbox.pdmodel;
using org.apache.pdfbox.pdmodel.common;
using org.apache.pdfbox.pdmodel.common.filespecification;
using org.apache.xmpbox;
using org.apache.xmpbox.schema;
using org.apache.xmpbox.type;
using org.apache.xmpbox.xml;

namespace Ralvolio.PdfTools
{
    /// <summary>
    /// Writes the four invoice properties under the "zf" prefix; their names must match the ones
    /// XMPSchemaPDFAExtensions declares, or the extension schema will not describe what is written.
    /// </summary>
    internal class XMPSchemaZugferd : XMPSchema
    {
        internal XMPSchemaZugferd(XMPMetadata metadata, string conformanceLevel) :
            base(metadata, "urn:ferd:pdfa:CrossIndustryDocument:invoice:1p0#", "zf", "ZUGFeRD Schema")
        {
            setAboutAsSimple("");
            setTextPropertyValue("ConformanceLevel", conformanceLevel);
            setTextPropertyValue("DocumentType", "INVOICE");
            setTextPropertyValue("DocumentFileName", "ZUGFeRD-invoice.xml");
            setTextPropertyValue("Version", "1.0");
            }
    }

    /// <summary>
    /// Same four properties as the ZUGFeRD schema, but under the "fx" prefix and namespace and with
    /// "factur-x.xml" as the file name.
    /// </summary>
    internal class XMPSchemaFacturX : XMPSchema
    {
        internal XMPSchemaFacturX(XMPMetadata metadata, string conformanceLevel) :
            base(metadata, "urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#", "fx", "Factur-X Schema")
        {
            setAboutAsSimple("");
            setTextPropertyValue("ConformanceLevel", conformanceLevel);
            setTextPropertyValue("DocumentType", "INVOICE");
            setTextPropertyValue("DocumentFileName", "factur-x.xml");
            setTextPropertyValue("Version", "1.0");
        }
    }

    /// <summary>
    /// PDF/A extension schema that declares the invoice properties so a PDF/A validator accepts the
    /// custom namespace of the invoice schema ("zf" for ZUGFeRD, "fx" for Factur-X).
    /// </summary>
    [StructuredType(preferedPrefix = "pdfaExtension", @namespace = "http://www.aiim.org/pdfa/ns/extension/")]
    internal class XMPSchemaPDFAExtensions : PDFAExtensionSchema
    {

        /// <summary>
        /// Namespaces for the pdfaSchema and pdfaProperty prefixes used by the fields inside each
        /// schema and property entry.
        /// </summary>
        private static string xmlns_pdfaSchema = "http://www.aiim.org/pdfa/ns/schema#";
        private static string prefix_pdfaSchema = "pdfaSchema";
        private static string xmlns_pdfaProperty = "http://www.aiim.org/pdfa/ns/property#";
        private static string prefix_pdfaProperty = "pdfaProperty";

        /// <summary>
        /// Builds one list item holding name, valueType, category and description, then appends it
        /// to parent. The constructor ignores the returned item.
        /// </summary>
        private DefinedStructuredType addProperty(ArrayProperty parent, string name, string type, string category, string description)
        {
            XMPMetadata meta = getMetadata();
            DefinedStructuredType property = new DefinedStructuredType(meta, getNamespace(), getPrefix(), "li");
            // The parseType Resource attribute lets the item's child fields be serialized as the
            // fields of one resource.
            property.setAttribute(new org.apache.xmpbox.type.Attribute(getNamespace(), "parseType", "Resource"));

            //name
            ChoiceType propName = new ChoiceType(meta, xmlns_pdfaProperty, prefix_pdfaProperty, "name", name);
            property.addProperty(propName);

            //valueType
            ChoiceType propValueType = new ChoiceType(meta, xmlns_pdfaProperty, prefix_pdfaProperty, "valueType", type);
            property.addProperty(propValueType);

            //category
            ChoiceType propCategory = new ChoiceType(meta, xmlns_pdfaProperty, prefix_pdfaProperty, "category", category);
            property.addProperty(propCategory);

            //description
            ChoiceType propDescription = new ChoiceType(meta, xmlns_pdfaProperty, prefix_pdfaProperty, "description", description);
            property.addProperty(propDescription);

            parent.addProperty(property);

            return property;
            }

        /// <summary>
        /// Produces one schemas entry naming the invoice namespace and prefix, with a Seq of the
        /// four properties the invoice schema writes.
        /// </summary>
        internal XMPSchemaPDFAExtensions(XMPMetadata metadata, string invoiceNamespace, string invoicePrefix) : base(metadata)
        {
            // Registering both namespaces lets the serializer declare the pdfaSchema and
            // pdfaProperty prefixes that the child fields use.
            addNamespace(xmlns_pdfaSchema, prefix_pdfaSchema);
            addNamespace(xmlns_pdfaProperty, prefix_pdfaProperty);

            // The schemas bag holds a single entry, which describes the namespace of the invoice
            // schema that is written.
            ArrayProperty schemas = createArrayProperty("schemas", Cardinality.Bag);
            DefinedStructuredType schema = new DefinedStructuredType(metadata, getNamespace(), getPrefix(), "li");
            schema.setAttribute(new org.apache.xmpbox.type.Attribute(getNamespace(), "parseType", "Resource"));
            schemas.addProperty(schema);

            // This is the base class's one-argument addProperty, which attaches the bag to the
            // schema; it is not the five-argument helper above.
            addProperty(schemas);

            // The schema title is the same text in both modes; only namespaceURI and prefix
            // change. Factur-X, for example, gives prefix "fx".
            TextType schemaName = new TextType(metadata, xmlns_pdfaSchema, prefix_pdfaSchema, "schema", "ZUGFeRD PDFA Extension Schema");
            schema.addProperty(schemaName);
            TextType schemaUri = new TextType(metadata, xmlns_pdfaSchema, prefix_pdfaSchema, "namespaceURI", invoiceNamespace);
            schema.addProperty(schemaUri);
            TextType schemaPrefix = new TextType(metadata, xmlns_pdfaSchema, prefix_pdfaSchema, "prefix", invoicePrefix);
            schema.addProperty(schemaPrefix);
            ArrayProperty properties = new ArrayProperty(metadata, xmlns_pdfaSchema, prefix_pdfaSchema, "property", Cardinality.Seq);
            schema.addProperty(properties);

            addProperty(properties, "DocumentFileName", "Text",
                "external", "name of the embedded XML invoice file");
            addProperty(properties, "DocumentType", "Text",
                "external", "INVOICE");
            addProperty(properties, "Version", "Text",
                "external", "The actual version of the ZUGFeRD XML schema");
            addProperty(properties, "ConformanceLevel", "Text",
                "external", "The conformance level of the embedded ZUGFeRD data");
        }
    }

    public static class Tools
    {
        public enum ZugferdMode { eNone, eZugferd, eFacturX };

        /// <summary>
        /// Replaces the catalog metadata with freshly built XMP, so properties from any earlier
        /// metadata stream are not carried over. The Dublin Core and XMP basic schemas are added
        /// empty.
        /// </summary>
        public static void SetConformanceLevelToA3(Document document, ZugferdMode zugferdMode)
        {
            PDMetadata metadata = new PDMetadata(document.m_Document);
            XMPMetadata xmp = XMPMetadata.createXMPMetadata();

            PDFAIdentificationSchema pdfaxmp = new PDFAIdentificationSchema(xmp);
            xmp.addSchema(pdfaxmp);
            xmp.createAndAddDublinCoreSchema();
            xmp.createAndAddXMPBasicSchema();

            // Set PDF-A identification information
            pdfaxmp.setConformance("A"); // A = CONFORMANCE_A
            // Together with the "A" conformance this identifies the document as PDF/A-3a.
            pdfaxmp.setPart(new java.lang.Integer(3));          // 3 = part 3 of PDF/A standard

            // With eNone only the PDF/A identification and the two empty schemas are written.
            if (zugferdMode != ZugferdMode.eNone)
            {
                // Add zugferd xmp namespace & extension
                XMPSchema invoiceSchema;
                // eZugferd writes level COMFORT; eFacturX, the only other value reaching this
                // branch, writes EXTENDED.
                if (zugferdMode == ZugferdMode.eZugferd)
                    invoiceSchema = new XMPSchemaZugferd(xmp, "COMFORT");
                else
                    invoiceSchema = new XMPSchemaFacturX(xmp, "EXTENDED");
                xmp.addSchema(invoiceSchema);
                // Built after the invoice schema because it copies that schema's namespace and
                // prefix.
                xmp.addSchema(new XMPSchemaPDFAExtensions(xmp, invoiceSchema.getNamespace(), invoiceSchema.getPrefix()));
            }

            // Serialize the metadata
            XmpSerializer serializer = new XmpSerializer();
            var baos = new java.io.ByteArrayOutputStream();
            // The false flag leaves out the xpacket wrapper around the serialized XML.
            serializer.serialize(xmp, baos, false);

            // Store the metadata in the document
            metadata.importXMPMetadata(baos.toByteArray());
            document.m_Document.getDocumentCatalog().setMetadata(metadata);
        }

        // Used by AttachFileToPdf below
        internal static void PDFAttachGenericFile(Document document, string filename, string relationship, string description, string subType, byte[] data)
        {
            var pdDocument = document.m_Document;
            PDComplexFileSpecification fileSpecification = new PDComplexFileSpecification();

            fileSpecification.setFile(filename);

            COSDictionary cosObject = fileSpecification.getCOSObject();
            // Written as a PDF name, so a relationship such as "Alternative" is stored as
            // /Alternative.
            cosObject.setName(COSName.getPDFName("AFRelationship"), relationship);
            cosObject.setString(COSName.UF, filename);
            cosObject.setString("Desc", description);

            java.io.ByteArrayInputStream fakeFile = new java.io.ByteArrayInputStream(data);
            PDEmbeddedFile embeddedFile = new PDEmbeddedFile(pdDocument, fakeFile);
            embeddedFile.setSubtype(subType);
            embeddedFile.setSize(data.Length);
            embeddedFile.setCreationDate(new java.util.GregorianCalendar());
            embeddedFile.setModDate(java.util.Calendar.getInstance());

            fileSpecification.setEmbeddedFile(embeddedFile);

            // Points the EF dictionary's UF key at the same stream object as F, so readers that
            // look up either key find the data.
            COSDictionary ef = (COSDictionary)fileSpecification.getCOSObject().getDictionaryObject(COSName.EF);            
            COSBase cosFileSpec = ef.getItem(COSName.F);
            ef.setItem(COSName.UF, cosFileSpec);

            // Check if document has any associated files
            PDDocumentNameDictionary names = new PDDocumentNameDictionary(pdDocument.getDocumentCatalog());
            PDEmbeddedFilesNameTreeNode efTree = names.getEmbeddedFiles();
            // A document without embedded files gets a new root node.
            if (efTree == null)
            {
                // Create new associated file catalog
                efTree = new PDEmbeddedFilesNameTreeNode();
            }

            // Add embedded file to catalog
            var embeddedMap = new java.util.HashMap();
            // Root-level entries are copied into a new map because setNames replaces the whole
            // map. A filename already present is overwritten by the put below, which leaves only
            // one entry under that key.
            java.util.Map currentEmbeddedFileMap = efTree.getNames();
            if (currentEmbeddedFileMap != null)
            {
                var e = currentEmbeddedFileMap.keySet().iterator();

                while (e.hasNext())
                {
                    var key = e.next();
                    embeddedMap.put(key, currentEmbeddedFileMap.get(key));
                }
            }
            embeddedMap.put(filename, fileSpecification);
            efTree.setNames(embeddedMap);
            names.setEmbeddedFiles(efTree);
            pdDocument.getDocumentCatalog().setNames(names);

            {
                // Load current associated files
                COSArray cosAssociatedFiles = (COSArray)pdDocument.getDocumentCatalog().getCOSObject().getDictionaryObject("AF");
                // Without an AF array a new one is started; otherwise the new spec is appended to
                // the existing array.
                if (cosAssociatedFiles == null)
                {
                    // Create new AF element
                    cosAssociatedFiles = new COSArray();
                }
                cosAssociatedFiles.add(fileSpecification);

                // Add new fileSpec object to document dictionary
                COSDictionary dict = pdDocument.getDocumentCatalog().getCOSObject();

                // Create new array to be sure that only one AF element is added to catalog
                COSArray array = new COSArray();
                array.add(fileSpecification.getCOSObject());
                dict.setItem("AF", array);

                // Finally set associated files
                pdDocument.getDocumentCatalog().getCOSObject().setItem("AF", cosAssociatedFiles);
            }
            }




        /// <summary>
        /// Reads dataFilename wholly into memory and hands the bytes on. filename is only the name
        /// stored in the PDF and need not match dataFilename.
        /// </summary>
        public static void AttachFileToPdf(Document document, string filename, string relationship, string description, string subType, string dataFilename)
        {
            // Read data to attach from file
            java.io.FileInputStream fi = new java.io.FileInputStream(new java.io.File(dataFilename));
            java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();
            int len;
            byte[] buffer = new byte[16384];
            // read returns -1 at end of file and may fill less than the buffer, so only len bytes
            // are written each time.
            while ((len = fi.read(buffer, 0, buffer.Length)) != -1)
            {
                baos.write(buffer, 0, len);
            }
            fi.close();

            PDFAttachGenericFile(document, filename, relationship, description, subType, baos.toByteArray());
        }


        /// <summary>
        /// Tries the Unicode, DOS, Mac and Unix streams, then the plain F stream, and returns the
        /// first one that is not null. It returns null for a null spec or a spec with no stream.
        /// </summary>
        internal static PDEmbeddedFile GetEmbeddedFile(PDComplexFileSpecification pFileSpec)
        {
            if (pFileSpec == null) return null;

            PDEmbeddedFile embeddedFile = pFileSpec.getEmbeddedFileUnicode();
            if (embeddedFile != null) return embeddedFile;
            embeddedFile = pFileSpec.getEmbeddedFileDos();
            if (embeddedFile != null) return embeddedFile;
            embeddedFile = pFileSpec.getEmbeddedFileMac();
            if (embeddedFile != null) return embeddedFile;
            embeddedFile = pFileSpec.getEmbeddedFileUnix();
            if (embeddedFile != null) return embeddedFile;
            embeddedFile = pFileSpec.getEmbeddedFile();
            return embeddedFile;
        }

        /// <summary>
        /// Creates the output directory tree, then writes each entry's bytes to a file named by its
        /// getFile value, overwriting any existing file. An unsafe name throws IOException and
        /// stops the loop, but files already written stay.
        /// </summary>
        internal static void ExtractFiles(java.util.Map pEmbeddedFilesMap, string pOutputDirectoryPath) // IOException
        {
            if (pEmbeddedFilesMap == null) return;

            new java.io.File(pOutputDirectoryPath).mkdirs();

            java.util.Iterator it = pEmbeddedFilesMap.keySet().iterator();
            while (it.hasNext())
            {
                Object key = it.next();

                PDComplexFileSpecification fileSpec = (PDComplexFileSpecification)pEmbeddedFilesMap.get(key);
                string filename = fileSpec.getFile();
                // A file spec without an embedded stream has nothing to write.
                PDEmbeddedFile embeddedFile = GetEmbeddedFile(fileSpec);
                if (embeddedFile == null) continue;

                java.io.FileOutputStream fos = new java.io.FileOutputStream(ResolveOutputFile(pOutputDirectoryPath, filename));
                try
                {
                    fos.write(embeddedFile.toByteArray());
                }
                finally
                {
                    fos.close();
                }
            }
        }

        /// <summary>
        /// Both paths are made canonical, which resolves ".." and links, and the target must start
        /// with the base plus a separator. For "out" and "../x.xml" the target resolves beside out
        /// and is rejected. The trailing separator keeps "/a/out2/x" from passing as inside
        /// "/a/out".
        /// </summary>
        private static java.io.File ResolveOutputFile(string directoryPath, string filename) // IOException
        {
            string basePath = new java.io.File(directoryPath + java.io.File.separator).getCanonicalPath();
            // A canonical path ends in a separator only for a root such as "/", so one is appended
            // in every other case.
            if (!basePath.EndsWith(java.io.File.separator, StringComparison.Ordinal))
                basePath += java.io.File.separator;
            java.io.File target = new java.io.File(directoryPath + java.io.File.separator + filename);
            if (!target.getCanonicalPath().StartsWith(basePath, StringComparison.Ordinal))
                throw new java.io.IOException("Embedded file name points outside the output directory: " + filename);
            return target;
        }

        /// <summary>
        /// Writes this node's own names first, then descends into each kid in order. Intermediate
        /// nodes without names return early in the map overload.
        /// </summary>
        internal static void ExtractFiles(PDEmbeddedFilesNameTreeNode pEmbeddedFilesTreeNode, string outputDirectoryPath) // IOException
        {
            if (pEmbeddedFilesTreeNode == null) return;

            var pEmbeddedFilesMap = pEmbeddedFilesTreeNode.getNames();
            ExtractFiles(pEmbeddedFilesMap, outputDirectoryPath);

            var kids = pEmbeddedFilesTreeNode.getKids();
            int count = kids == null ? 0 : kids.size();
            for (int i = 0; i < count; i++)
                ExtractFiles((PDEmbeddedFilesNameTreeNode)kids.get(i), outputDirectoryPath);
        }

        /// <summary>
        /// A document with no EmbeddedFiles tree writes nothing and does not create the output
        /// directory.
        /// </summary>
        public static void ExtractEmbeddedFiles(Document inputPdf, string outputDirectoryPath)
        {
            PDDocumentNameDictionary nameDictionary = new PDDocumentNameDictionary(inputPdf.m_Document.getDocumentCatalog());
            PDEmbeddedFilesNameTreeNode efTree = nameDictionary.getEmbeddedFiles();
            ExtractFiles(efTree, outputDirectoryPath);
        }

    }
}
