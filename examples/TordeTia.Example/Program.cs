/*
 * Runs the TordeTia barcode writers, the IBAN check or the amount conversion from the command
 * line. The amount command needs no native strings and returns first. The other commands pin the
 * argument strings and pass pointers to them as std.basic_string and std.filesystem.path values.
 * An exception prints its message and gives 1; a wrong command or argument count gives 2.
 */
using System;
using System.Globalization;
using System.Text;

namespace TordeTia.Example
{
    /// <summary>
    /// datamatrix|code39|code128 &lt;out.png&gt; &lt;payload&gt; &lt;width&gt; &lt;height&gt; | iban &lt;text&gt; | amount &lt;number&gt;
    /// </summary>
    static unsafe class Program
    {
        static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        static int Run(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "";
            if (args.Length == 2 && command == "amount")
            {
                var amount = Module1.AmountToNullableDecimal(double.Parse(args[1], CultureInfo.InvariantCulture));
                Console.WriteLine(amount.HasValue ? amount.Value.ToString(CultureInfo.InvariantCulture) : "no amount");
                return 0;
            }

            // The native caller hands in narrow strings as UTF-8 bytes and paths as wide characters.
            // Like a native string, the bytes end in a zero, so an empty text still points at one.
            byte[] text = Encoding.UTF8.GetBytes((args.Length > 1 ? args[args.Length == 2 ? 1 : 2] : "") + "\0");
            // Both pointers are valid only inside these fixed blocks, so every Module1 call that
            // uses them stays within the blocks.
            fixed (byte* textBytes = text)
            fixed (char* pathChars = args.Length > 1 ? args[1] : "")
            {
                var narrowText = new std.basic_string { m_Chars = textBytes, m_Length = text.Length - 1 };
                var path = new std.filesystem.path { m_Chars = pathChars, m_Length = args.Length > 1 ? args[1].Length : 0 };
                if (args.Length == 2 && command == "iban")
                {
                    Console.WriteLine(Module1.IsValidIban(&narrowText) ? "valid IBAN" : "not a valid IBAN");
                    return 0;
                }
                if (args.Length == 5 && (command == "datamatrix" || command == "code39" || command == "code128"))
                {
                    // Width and height are parsed before any writer runs, so a bad number throws
                    // and no file is written.
                    int width = int.Parse(args[3]), height = int.Parse(args[4]);
                    if (command == "datamatrix") Module1.WriteDataMatrix(&path, &narrowText, width, height);
                    else if (command == "code39") Module1.WriteCode39(&path, &narrowText, width, height);
                    else Module1.WriteCode128(&path, &narrowText, width, height);
                    Console.WriteLine(command + " written to " + args[1]);
                    return 0;
                }
            }
            Console.Error.WriteLine("usage: TordeTia.Example.exe datamatrix|code39|code128 <out.png> <payload> <width> <height> | iban <text> | amount <number>");
            return 2;
        }
    }
}
