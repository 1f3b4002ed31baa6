/*
 * Entry point of the examples. The first argument picks a library part and the remaining arguments
 * go to that part's Run, whose result becomes the exit code. Parts use 2 for wrong usage, and any
 * exception that escapes gives 1.
 */
namespace Examples
{
    /// <summary>
    /// dotnet run --project examples/Examples -- &lt;part&gt; [args]: one short example a library part.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (Exception e)
            {
                // Task.Wait and Task.Result wrap the library's exception.
                Console.Error.WriteLine(((e as AggregateException)?.InnerException ?? e).Message);
                return 1;
            }
        }

        static int Run(string[] args)
        {
            // With no arguments, FirstOrDefault gives null, which falls to the usage line.
            string[] rest = args.Skip(1).ToArray();
            switch (args.FirstOrDefault())
            {
                case "common": return CommonExample.Run(rest);
                case "core": return CoreExample.Run(rest);
                case "desktop": return DesktopExample.Run(rest);
                case "sqlite": return SQLiteExample.Run(rest);
                case "client": return ClientExample.Run(rest);
                case "vallavia": return VallaViaExample.Run(rest);
                case "pdf": return PdfExample.Run(rest);
                default:
                    Console.Error.WriteLine("usage: Examples common|core|desktop|sqlite|client|vallavia|pdf [args]");
                    return 2;
            }
        }
    }
}
