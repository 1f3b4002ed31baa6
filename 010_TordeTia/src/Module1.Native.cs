using System.Drawing.Imaging;
using System.Linq;
using System.Text;

namespace TordeTia
{
    /// <summary>
    /// The native half of the module: strings, barcode files and the IBAN checks.
    /// </summary>
    internal unsafe partial class Module1
    {
        internal static string ToManagedString(std.basic_string* text)
        {
            return Encoding.UTF8.GetString(text->m_Chars, text->m_Length);
        }

        /// <summary>
        /// Writes the barcode of the payload, width x height pixels, as a PNG file at the path.
        /// </summary>
        internal static void WriteBarcode(ZXing.BarcodeFormat barcodeFormat, std.filesystem.path* path, std.basic_string* payload, int width, int height)
        {
            var encodingOptions = new ZXing.Common.EncodingOptions { Width = width, Height = height };
            using (var bitmap = CreateBarcodeBitmap(barcodeFormat, payload, encodingOptions))
            {
                bitmap.Save(new string(path->m_Chars, 0, path->m_Length), ImageFormat.Png);
            }
        }

        private static string CompactIban(std.basic_string* iban)
        {
            return ToManagedString(iban).Replace(" ", "").ToUpperInvariant();
        }

        /// <summary>
        /// Two letters, two check digits, then letters and digits: 15 to 34 characters in all.
        /// </summary>
        internal static bool HasIbanFormat(std.basic_string* iban)
        {
            string compact = CompactIban(iban);
            return compact.Length >= 15 && compact.Length <= 34
                && compact.Take(2).All(c => c >= 'A' && c <= 'Z')
                && compact.Skip(2).Take(2).All(c => c >= '0' && c <= '9')
                && compact.Skip(4).All(c => (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'));
        }

        /// <summary>
        /// ISO 7064 mod 97: the first four characters moved to the end and letters counted as 10
        /// to 35 leave the remainder 1.
        /// </summary>
        internal static bool HasValidIbanCheckDigits(std.basic_string* iban)
        {
            string compact = CompactIban(iban);
            string rearranged = compact.Substring(4) + compact.Substring(0, 4);
            int remainder = 0;
            foreach (char c in rearranged)
            {
                int value = char.IsLetter(c) ? c - 'A' + 10 : c - '0';
                remainder = ((value > 9 ? remainder * 100 : remainder * 10) + value) % 97;
            }
            return remainder == 1;
        }
    }
}
