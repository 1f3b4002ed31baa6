/*
 * Runs the core library's XML validator or XSL transformer on files, or prints its assembly
 * information. The when guards send a known command with the wrong number of arguments on to the
 * usage line and exit code 2.
 */
using Ralvolio.Core;

namespace Examples
{
    /// <summary>
    /// core validate &lt;xml&gt; [xsd] | core transform &lt;xml&gt; &lt;xsl&gt; &lt;out&gt; | core info
    /// </summary>
    static class CoreExample
    {
        public static int Run(string[] args)
        {
            switch (args.FirstOrDefault())
            {
                case "validate" when args.Length >= 2:
                    // Without a schema argument, ElementAtOrDefault passes null. Errors are
                    // printed before warnings, and an invalid file gives exit code 1.
                    var validation = new FileXmlValidator(100).Validate(args[1], args.ElementAtOrDefault(2));
                    Console.WriteLine(validation.m_IsValid ? "valid" : "invalid");
                    validation.m_ErrorMessages.Concat(validation.m_WarningMessages).ToList().ForEach(Console.WriteLine);
                    return validation.m_IsValid ? 0 : 1;
                case "transform" when args.Length == 4:
                    string output = args[3];
                    // output goes in by ref, so the line below prints the path as Transform left
                    // it.
                    var transformation = new FileXmlTransformator(args[2]).Transform(args[1], ref output);
                    Console.WriteLine(transformation.IsSuccessful ? "written to " + output : transformation.Message);
                    return transformation.IsSuccessful ? 0 : 1;
                case "info":
                    var info = Assembly.Information;
                    Console.WriteLine($"{info.ProductName} {info.Version}, {info.Copyright}, {info.ProductOwner}");
                    return 0;
            }
            Console.Error.WriteLine("usage: core validate <xml> [xsd] | core transform <xml> <xsl> <out> | core info");
            return 2;
        }
    }
}
