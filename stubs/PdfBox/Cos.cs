// Stand-in for the org.apache.pdfbox.cos members that Ralvolio.PdfTools calls: thin views of
// PDFsharp's low-level objects (dictionaries, arrays, names, strings).
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace org.apache.pdfbox.cos
{
    public abstract class COSBase
    {
        internal abstract PdfItem Item { get; }

        /// <summary>
        /// The item to store in a dictionary or array: an indirect object goes in as its reference.
        /// </summary>
        internal PdfItem ToStored() => Item is PdfObject { IsIndirect: true } indirect ? indirect.Reference : Item;

        internal static COSBase Wrap(PdfItem item)
        {
            if (item is PdfReference reference)
            {
                item = reference.Value;
            }
            return item switch
            {
                null => null,
                PdfDictionary dictionary => new COSDictionary(dictionary),
                PdfArray array => new COSArray(array),
                PdfName name => COSName.getPDFName(name.Value.Substring(1)),
                _ => new COSItem(item)
            };
        }

        /// <summary>
        /// As stored: an indirect object stays a COSObject, the reference to it.
        /// </summary>
        internal static COSBase WrapStored(PdfItem item) => item is PdfReference reference ? new COSObject(reference) : Wrap(item);

        private sealed class COSItem : COSBase
        {
            private readonly PdfItem m_Item;

            public COSItem(PdfItem item)
            {
                m_Item = item;
            }

            internal override PdfItem Item => m_Item;
        }
    }

    /// <summary>
    /// A reference to an indirect object, as getItem finds it in a dictionary.
    /// </summary>
    public sealed class COSObject : COSBase
    {
        private readonly PdfReference m_Reference;

        internal COSObject(PdfReference reference)
        {
            m_Reference = reference;
        }

        internal override PdfItem Item => m_Reference;
    }

    public sealed class COSName : COSBase
    {
        public static readonly COSName EF = getPDFName("EF");
        public static readonly COSName F = getPDFName("F");
        public static readonly COSName UF = getPDFName("UF");

        internal readonly string m_Key;

        private COSName(string name)
        {
            m_Key = "/" + name;
        }

        /// <summary>
        /// Each call makes a new COSName, and no equality is defined, so two names for the same key
        /// are never equal here. PDFBox, by contrast, hands out one shared instance per name.
        /// </summary>
        public static COSName getPDFName(string name) => new COSName(name);

        internal override PdfItem Item => new PdfName(m_Key);
    }

    public class COSDictionary : COSBase
    {
        internal readonly PdfDictionary m_Dictionary;

        public COSDictionary() : this(new PdfDictionary()) { }

        internal COSDictionary(PdfDictionary dictionary)
        {
            m_Dictionary = dictionary;
        }

        internal override PdfItem Item => m_Dictionary;

        public void setName(COSName key, string value) => m_Dictionary.Elements.SetName(key.m_Key, "/" + value);

        public void setString(COSName key, string value) => setString(key.m_Key.Substring(1), value);

        public void setString(string key, string value) => m_Dictionary.Elements.SetString("/" + key, value);

        public COSBase getDictionaryObject(COSName key) => getDictionaryObject(key.m_Key.Substring(1));

        public COSBase getDictionaryObject(string key) => Wrap(m_Dictionary.Elements["/" + key]);

        public COSBase getItem(COSName key) => WrapStored(m_Dictionary.Elements[key.m_Key]);

        public void setItem(COSName key, COSBase value) => m_Dictionary.Elements[key.m_Key] = value.ToStored();

        public void setItem(string key, COSBase value) => m_Dictionary.Elements["/" + key] = value.ToStored();
    }

    public class COSArray : COSBase
    {
        internal readonly PdfArray m_Array;

        public COSArray() : this(new PdfArray()) { }

        internal COSArray(PdfArray array)
        {
            m_Array = array;
        }

        internal override PdfItem Item => m_Array;

        public void add(COSBase value) => m_Array.Elements.Add(value.ToStored());

        public void add(org.apache.pdfbox.pdmodel.common.COSObjectable value) => add(value.getCOSObject());
    }
}
