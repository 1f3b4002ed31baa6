/*
 * Tests the XML validators and transformators, the assembly information and the string helpers,
 * working in a temporary folder that is removed after each test. A validator is built with the
 * number of validation events it tolerates. It returns a result holding a validity flag plus lists
 * of errors and warnings. A transformator is built with a stylesheet path and hands its output
 * back through a ref argument.
 */
using Ralvolio.Core;

namespace Ralvolio.Core.Tests
{
    public class CoreTests : IDisposable
    {
        readonly string m_Folder = Directory.CreateTempSubdirectory("core-tests").FullName;

        public void Dispose() => Directory.Delete(m_Folder, true);

        string Write(string name, string content)
        {
            string path = Path.Combine(m_Folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// The schema allows one order element with any number of integer qty children.
        /// </summary>
        const string Xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>" +
            "<xs:element name='order'><xs:complexType><xs:sequence><xs:element name='qty' type='xs:int' maxOccurs='unbounded'/></xs:sequence></xs:complexType></xs:element></xs:schema>";

        [Fact]
        public void ValidatorsCheckAgainstXsdAndDtd()
        {
            string xsd = Write("order.xsd", Xsd);
            var fileResult = new FileXmlValidator(10).Validate(Write("good.xml", "<order><qty>3</qty></order>"), xsd);
            Assert.True(fileResult.m_IsValid);
            Assert.Empty(fileResult.m_ErrorMessages);

            // Each non-integer qty raises its own event, so two bad values give two errors, each
            // with a fixed prefix.
            var stringResult = new StringXmlValidator(10).Validate("<order><qty>x</qty><qty>y</qty></order>", xsd);
            Assert.False(stringResult.m_IsValid);
            Assert.Equal(2, stringResult.m_ErrorMessages.Count);
            Assert.StartsWith("Validation error: ", stringResult.m_ErrorMessages[0]);

            string dtd = "<!DOCTYPE note [<!ELEMENT note (to)><!ELEMENT to (#PCDATA)>]>";
            // With a null schema path, an inline DTD alone drives validation.
            Assert.True(new StringXmlValidator(10).Validate(dtd + "<note><to>a</to></note>", null).m_IsValid);
            // The inline DTD is still checked when a schema path is given, and the undeclared
            // child element makes the result invalid.
            var dtdResult = new FileXmlValidator(10).Validate(Write("bad.xml", dtd + "<note><from>a</from></note>"), xsd);
            Assert.False(dtdResult.m_IsValid);
            Assert.NotEmpty(dtdResult.m_ErrorMessages);
        }

        [Fact]
        public void ValidatorCollectsWarningsAndStopsPastTheMaximum()
        {
            // Without a schema or DTD there are no errors, only two warnings, and the result is
            // still reported as invalid.
            var result = new StringXmlValidator(10).Validate("<free><a/></free>", null);
            Assert.False(result.m_IsValid);
            Assert.Empty(result.m_ErrorMessages);
            Assert.Equal(2, result.m_WarningMessages.Count);
            Assert.StartsWith("Validation warning: ", result.m_WarningMessages[0]);

            // With at most two events allowed, the third bad qty raises the exception, which
            // carries both the limit and the count reached.
            var exception = Assert.Throws<XmlValidatorEventsCountException>(() =>
                new StringXmlValidator(2).Validate("<order><qty>a</qty><qty>b</qty><qty>c</qty></order>", Write("order.xsd", Xsd)));
            Assert.Equal(2, exception.m_MaxValidationEvents);
            Assert.Equal(3, exception.m_CounterValidationEvents);
        }

        /// <summary>
        /// The stylesheet sums the qty values into a total element, and stops with a message when
        /// any qty equals 0.
        /// </summary>
        const string Xsl = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
            "<xsl:template match='/order'><total><xsl:if test='qty = 0'><xsl:message terminate='yes'>no quantity</xsl:message></xsl:if>" +
            "<xsl:value-of select='sum(qty)'/></total></xsl:template></xsl:stylesheet>";

        [Fact]
        public void TransformatorsApplyStylesheetToFilesAndStrings()
        {
            string xsl = Write("sum.xsl", Xsl);
            string output = Path.Combine(m_Folder, "out.xml");
            // The output path goes in by reference and the result is written there; the quantities
            // 2 and 5 sum to 7.
            var fileResult = new FileXmlTransformator(xsl).Transform(Write("in.xml", "<order><qty>2</qty><qty>5</qty></order>"), ref output);
            Assert.True(fileResult.IsSuccessful);
            Assert.EndsWith("<total>7</total>", File.ReadAllText(output));

            string text = null;
            Assert.True(new StringXmlTransformator(xsl).Transform("<order><qty>1</qty></order>", ref text).IsSuccessful);
            Assert.EndsWith("<total>1</total>", text);

            // A terminating xsl:message does not throw; it comes back as an unsuccessful result
            // whose message holds the text.
            var failed = new StringXmlTransformator(xsl).Transform("<order><qty>0</qty></order>", ref text);
            Assert.False(failed.IsSuccessful);
            Assert.Contains("no quantity", failed.Message);
        }

        [Fact]
        public void AssemblyInformationComesFromTheProject()
        {
            Assert.Equal("1.0.0.0", Assembly.Information.Version);
            Assert.Contains("Ralvolio", Assembly.Information.Copyright);
            Assert.Equal("Ralvolio", Assembly.Information.ProductName);
            Assert.Equal("Ralvolio", Assembly.Information.ProductOwner);
        }

        [Fact]
        public void StringHelpers()
        {
            Assert.True(StringUtils.IsAsciiEncoded("plain text 123"));
            Assert.False(StringUtils.IsAsciiEncoded("Zürich"));
            Assert.True("Hello World".Contains("WORLD", StringComparison.OrdinalIgnoreCase));
            Assert.False("Hello World".Contains("WORLD", StringComparison.Ordinal));
            // Called as a static method so that a null string can be passed in; the call yields
            // false rather than throwing.
            Assert.False(StringExtension.Contains(null, "a", StringComparison.Ordinal));
        }
    }
}
