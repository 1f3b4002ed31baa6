/*
 * Runs two small checks of the common models from the command line. The timezone command writes a
 * system time zone to JSON with the library's converter, then reads it back with the same options.
 * The compare command reads two files as CustomBackgroundTasks and compares them with Equals. Any
 * other command or argument count prints usage and gives 2.
 */
using System.Text.Json;
using Ralvolio.Common.Models;
using Ralvolio.Common.Models.CustomJsonConverters;

namespace Examples
{
    /// <summary>
    /// common timezone &lt;id&gt; | common compare &lt;a.json&gt; &lt;b.json&gt;
    /// </summary>
    static class CommonExample
    {
        public static int Run(string[] args)
        {
            if (args.Length == 2 && args[0] == "timezone")
            {
                var options = new JsonSerializerOptions { Converters = { new JsonStringTimeZoneInfoConverter() } };
                string json = JsonSerializer.Serialize(TimeZoneInfo.FindSystemTimeZoneById(args[1]), options);
                Console.WriteLine(json);
                // Only a SerializationException is caught here; any other failure goes on to
                // Program.Main.
                try
                {
                    Console.WriteLine("read back: " + JsonSerializer.Deserialize<TimeZoneInfo>(json, options)!.DisplayName);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    // .NET itself cannot read back some system zones' rule lists (overlapping rules).
                    Console.WriteLine("not read back: " + e.InnerException?.Message);
                }
                return 0;
            }
            if (args.Length == 3 && args[0] == "compare")
            {
                // Both files are read with the default serializer options, not with the converter
                // options used above.
                var a = JsonSerializer.Deserialize<CustomBackgroundTasks>(File.ReadAllText(args[1]))!;
                var b = JsonSerializer.Deserialize<CustomBackgroundTasks>(File.ReadAllText(args[2]))!;
                Console.WriteLine(a.Equals(b) ? "equal" : "different");
                return 0;
            }
            Console.Error.WriteLine("usage: common timezone <id> | common compare <a.json> <b.json>");
            return 2;
        }
    }
}
