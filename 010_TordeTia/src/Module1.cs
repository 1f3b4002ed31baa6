/*
 * Renders barcode payloads held in native strings through ZXing, and converts amounts and IBAN
 * strings for callers. The Write methods fix a format and hand off to WriteBarcode, while
 * CreateBarcodeBitmap configures a fresh BarcodeWriter and converts the payload with
 * ToManagedString before rendering a Bitmap.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeTia
{
    internal unsafe partial class Module1
    {
        internal static System.Drawing.Bitmap CreateBarcodeBitmap(ZXing.BarcodeFormat barcodeFormat, std.basic_string* barcodePayload, ZXing.Common.EncodingOptions pEncodingOptions)
        {
            // The writer is built per call, so settings never carry between calls.
            ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter();
            barcodeWriter.Options = pEncodingOptions;
            barcodeWriter.Format = barcodeFormat;
            return barcodeWriter.Write(ToManagedString(barcodePayload));
        }

        internal static void WriteDataMatrix(std.filesystem.path* path, std.basic_string* datamatrixCodePayload, int width, int height)
        {
            // Each Write method differs only in the format it passes; width and height go
            // unchanged to WriteBarcode.
            WriteBarcode(ZXing.BarcodeFormat.DATA_MATRIX, path, datamatrixCodePayload, width, height);
        }

        internal static void WriteCode39(std.filesystem.path* path, std.basic_string* barcode39Payload, int width, int height)
        {
            WriteBarcode(ZXing.BarcodeFormat.CODE_39, path, barcode39Payload, width, height);
        }

        internal static void WriteCode128(std.filesystem.path* path, std.basic_string* barcode128Payload, int width, int height)
        {
            WriteBarcode(ZXing.BarcodeFormat.CODE_128, path, barcode128Payload, width, height);
        }

        internal static decimal? AmountToNullableDecimal(double amount)
        {
            // Amounts whose magnitude is at most 1E-06 count as absent: 0.0000005 and -0.000001
            // both return null, while 0.00002 passes through as a decimal.
            if (Math.Abs(amount) <= 1E-06)
            {
                return null;
            }

            return new decimal(amount);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsValidIban(std.basic_string* iban)
        {
            // The check digits are tested only when HasIbanFormat accepts the input; on a false
            // result from HasIbanFormat the method returns false without calling
            // HasValidIbanCheckDigits.
            if (!HasIbanFormat(iban))
            {
                return false;
            }

            return HasValidIbanCheckDigits(iban);
        }
    }
}
