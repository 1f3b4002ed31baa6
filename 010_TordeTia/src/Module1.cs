using System;
using System.Runtime.InteropServices;

namespace TordeTia
{
    internal unsafe partial class Module1
    {
        internal static System.Drawing.Bitmap CreateBarcodeBitmap(ZXing.BarcodeFormat barcodeFormat, std.ao* barcodePayload, ZXing.Common.EncodingOptions pEncodingOptions)
        {
            // A new writer per call, configured with the caller's encoding options and format
            // before Write.
            ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter();
            barcodeWriter.Options = pEncodingOptions;
            barcodeWriter.Format = barcodeFormat;
            return barcodeWriter.Write(afo(barcodePayload));
        }

        internal static void WriteDataMatrix(std.filesystem.path* path, std.ao* datamatrixCodePayload, int width, int height)
        {
            agq(ZXing.BarcodeFormat.DATA_MATRIX, path, datamatrixCodePayload, width, height);
        }

        internal static void WriteCode39(std.filesystem.path* path, std.ao* barcode39Payload, int width, int height)
        {
            agq(ZXing.BarcodeFormat.CODE_39, path, barcode39Payload, width, height);
        }

        internal static void WriteCode128(std.filesystem.path* path, std.ao* barcode128Payload, int width, int height)
        {
            agq(ZXing.BarcodeFormat.CODE_128, path, barcode128Payload, width, height);
        }

        /// <summary>
        /// Returns null when the amount is within 1E-06 of zero, so both 0.0 and tiny rounding
        /// residue such as 5E-07 count as missing; 2E-06 still converts to a decimal.
        /// </summary>
        internal static decimal? AmountToNullableDecimal(double amount)
        {
            if (Math.Abs(amount) <= 1E-06)
            {
                return null;
            }

            return new decimal(amount);
        }

        /// <summary>
        /// Marshalled as a one-byte bool for the native caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsValidIban(std.ao* iban)
        {
            // The aog check runs only when aof accepts the input; on a false result from aof the
            // method returns false without calling aog.
            if (!aof(iban))
            {
                return false;
            }

            return aog(iban);
        }
    }
}
