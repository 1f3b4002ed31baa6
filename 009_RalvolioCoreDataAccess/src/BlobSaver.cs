/*
 * Writes a byte array to a file, creating it or overwriting an existing one; the finally block
 * closes writer and stream even when writing throws, and that exception then propagates.
 */
using System.IO;

namespace Ralvolio.Core.DataAccess;

public static class BlobSaver
{
    public static bool Save(byte[] data, string fileName)
    {
        var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        var binaryWriter = new BinaryWriter(fs);

        try
        {
            binaryWriter.Write(data);
            binaryWriter.Flush();
        }
        finally
        {
            binaryWriter.Close();
            fs.Close();
        }

        return true;
    }
}
