/*
 * Environment description: a numeric repository, an identifier and a live subfolder name.
 */
namespace Ralvolio.Common
{
    public class RalvolioEnvironmentInfo
    {
        public int Repository { get; set; }
        public string Identifier { get; set; }
        public string LiveSubFolder { get; set; }
    }
}
