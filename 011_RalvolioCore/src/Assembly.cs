using Ralvolio.Common.Models;
using System;
using System.Reflection;

namespace Ralvolio.Core
{
    public static class Assembly
    {
        public static AssemblyInfo Information { get; private set; }
        static Assembly()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Each lookup takes element [0], so a missing attribute makes the static constructor
            // throw, and every later access to the type fails.
            object version = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0];
            object copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0];
            object product = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0];
            object company = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0];


            Information = new AssemblyInfo
            {
                Version = ((AssemblyFileVersionAttribute)version).Version,
                Copyright = ((AssemblyCopyrightAttribute)copyright).Copyright,
                ProductName = ((AssemblyProductAttribute)product).Product,
                ProductOwner = ((AssemblyCompanyAttribute)company).Company
            };
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class AssemblyBuildType : Attribute
    {
        public string Value { get; private set; }

        /// <summary>
        /// The parameterless form stores an empty string as Value.
        /// </summary>
        public AssemblyBuildType() : this("")
        { }

        public AssemblyBuildType(string value)
        {
            Value = value;
        }
    }
}
