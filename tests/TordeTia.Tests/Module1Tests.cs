/*
 * Calls Module1 through pointers to string structs built the way a native caller passes them.
 * Barcodes are written as PNG files and read back with ZXing. Amounts are converted to nullable
 * decimals with a near-zero cutoff, and IBAN strings are checked for form and check digits.
 * NarrowString supplies UTF-8 byte strings, and the path struct points at the test's own UTF-16
 * characters.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace TordeTia.Tests
{
    public unsafe class Module1Tests
    {
        /// <summary>
        /// Static, so the pinned arrays stay alive after NarrowString returns, for as long as the
        /// test run lasts.
        /// </summary>
        static readonly List<GCHandle> s_Pinned = new List<GCHandle>();

        /// <summary>
        /// A narrow string as the native caller hands it in; its bytes stay pinned.
        /// </summary>
        static std.basic_string NarrowString(string text)
        {
            // Pinned so the address stored in m_Chars cannot move under Module1.
            var handle = GCHandle.Alloc(Encoding.UTF8.GetBytes(text), GCHandleType.Pinned);
            s_Pinned.Add(handle);
            // m_Length counts UTF-8 bytes, not characters, and no terminator is added; for example
            // "é" is one char but two bytes.
            return new std.basic_string { m_Chars = (byte*)handle.AddrOfPinnedObject(), m_Length = Encoding.UTF8.GetByteCount(text) };
        }

        [Theory]
        [InlineData(ZXing.BarcodeFormat.DATA_MATRIX, "INV-2024-0042", 120, 120)]
        [InlineData(ZXing.BarcodeFormat.CODE_39, "ORDER 42", 400, 100)]
        [InlineData(ZXing.BarcodeFormat.CODE_128, "Art-7/x", 300, 80)]
        public void BarcodesAreWrittenAsPngOfTheGivenSize(ZXing.BarcodeFormat format, string payload, int width, int height)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            var text = NarrowString(payload);
            // The path points at UTF-16 chars with a char count, and is valid only inside this
            // block, so all Module1 calls happen here.
            fixed (char* chars = file)
            {
                var path = new std.filesystem.path { m_Chars = chars, m_Length = file.Length };
                // Any format other than these two goes to WriteCode128.
                if (format == ZXing.BarcodeFormat.DATA_MATRIX) Module1.WriteDataMatrix(&path, &text, width, height);
                else if (format == ZXing.BarcodeFormat.CODE_39) Module1.WriteCode39(&path, &text, width, height);
                else Module1.WriteCode128(&path, &text, width, height);
            }
            try
            {
                // Disposing the Bitmap before the finally block releases the file so File.Delete
                // can remove it.
                using (var bitmap = new Bitmap(file))
                {
                    Assert.Equal(new Size(width, height), bitmap.Size);
                    // Only the expected format is tried; a failed decode gives a null result, so
                    // ?.Text makes the assertion fail rather than throw.
                    var reader = new ZXing.BarcodeReader { Options = { PossibleFormats = new[] { format }, TryHarder = true } };
                    Assert.Equal(payload, reader.Decode(bitmap)?.Text);
                }
                // The PNG signature bytes prove the file is a PNG and not some other format Bitmap
                // could also read.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new List<byte>(File.ReadAllBytes(file)).GetRange(0, 4));
            }
            finally
            {
                // Runs even when an assertion fails, so no temp files are left behind.
                File.Delete(file);
            }
        }

        [Fact]
        public void AmountsCloseToZeroAreMissing()
        {
            // Magnitudes up to 1E-06, of either sign, give null; 2E-06 already comes back as
            // 0.000002m.
            Assert.Null(Module1.AmountToNullableDecimal(0));
            Assert.Null(Module1.AmountToNullableDecimal(1E-06));
            Assert.Null(Module1.AmountToNullableDecimal(-5E-07));
            Assert.Equal(0.000002m, Module1.AmountToNullableDecimal(2E-06));
            Assert.Equal(-1234.5m, Module1.AmountToNullableDecimal(-1234.5));
        }

        static bool IsValidIban(string text)
        {
            var iban = NarrowString(text);
            return Module1.IsValidIban(&iban);
        }

        [Fact]
        public void IbanNeedsItsFormAndCheckDigits()
        {
            // Spaces and lower-case letters are accepted.
            Assert.True(IsValidIban("CH93 0076 2011 6238 5295 7"));
            Assert.True(IsValidIban("de89 3704 0044 0532 0130 00"));
            Assert.True(IsValidIban("GB82WEST12345698765432"));
            // These cases change a check digit, put a digit in the country code and add a
            // non-alphanumeric character; the empty string is also rejected.
            Assert.False(IsValidIban("CH94 0076 2011 6238 5295 7"));
            Assert.False(IsValidIban("C893 0076 2011 6238 5295 7"));
            Assert.False(IsValidIban("CH93 0076 2011 6238 5295 -"));
            Assert.False(IsValidIban("NO93 8601 111"));
            Assert.False(IsValidIban(""));
        }
    }
}
