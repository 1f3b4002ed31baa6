namespace Ralvolio.Common.Models
{
    public class AssemblyInfo
    {
        public string Version { get; set; }
        public string Copyright { get; set; }
        public string ProductName { get; set; }
        public string ProductOwner { get; set; }
    }
}
