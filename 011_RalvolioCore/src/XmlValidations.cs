/*
 * Validates XML against a DTD or an XML schema and collects warnings and errors into a Result
 * instead of throwing on each one. Validate first loads the whole input through DoLoadDocument to
 * learn whether it has a DOCTYPE and what its root namespace is. It then either validates that
 * loaded tree against the given schema file, or reads the input again through DoCreateXmlReader
 * with validating settings. The file and string subclasses differ only in how they load and read.
 * A counter shared by both paths limits the number of events, and exceeding it throws
 * XmlValidatorEventsCountException out of Validate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Ralvolio.Core
{
    /// <summary>
    /// Carries the configured limit and the count that went past it.
    /// </summary>
    public class XmlValidatorEventsCountException : System.Exception
    {
        public XmlValidatorEventsCountException(string message, long maxEvents, long counterEvents) : base(message)
        {
            m_MaxValidationEvents = maxEvents;
            m_CounterValidationEvents = counterEvents;
        }

        public long m_MaxValidationEvents { get; }

        public long m_CounterValidationEvents { get; }
    }

    public abstract class XmlValidator
    {
        readonly long m_MaxValidationEvents;

        public abstract XDocument DoLoadDocument(string xmlFile);

        public abstract System.Xml.XmlReader DoCreateXmlReader(string xmlFile, System.Xml.XmlReaderSettings settings);

        public XmlValidator(long maxValidationEvents) {
            m_MaxValidationEvents = maxValidationEvents;
        }

        public Result Validate(string xmlData, string xmlSchemaFilePath)
        {
            Result result = new Result();
            long validationEventCounter = 0;

            // The local function captures result and the counter, so the same handler serves both
            // the tree validation and the reader validation.
            void validationHandler(object o, ValidationEventArgs e)
            {
                if (e.Severity == XmlSeverityType.Warning)
                    result.m_WarningMessages.Add("Validation warning: " + e.Message);
                else
                    result.m_ErrorMessages.Add("Validation error: " + e.Message);                

                // The message is added before the check. With a limit of 2, events one and two are
                // recorded; the third is added, the counter becomes 3, which is greater than 2,
                // and the exception is thrown, so the caller never receives that Result. A limit
                // of 0 throws on the first event.
                if (++validationEventCounter > m_MaxValidationEvents)
                    throw new XmlValidatorEventsCountException("The maximum number of validation errors/warnings has been reached.", m_MaxValidationEvents, validationEventCounter);

                result.m_IsValid = false;
            }
            // Input that is not well-formed throws here, before any validation handler runs.
            var document = DoLoadDocument(xmlData);
            // Without a DTD, validate against the given schema file; otherwise use the DTD or the schemas referenced by the document.
            if (document.DocumentType == null && !String.IsNullOrEmpty(xmlSchemaFilePath))
            {
                XmlSchemaSet schemas = new XmlSchemaSet();
                schemas.XmlResolver = new System.Xml.XmlUrlResolver();
                // The schema is registered for the root element's namespace, which is an empty
                // string when the root has no namespace.
                schemas.Add(document.Root.Name.NamespaceName, xmlSchemaFilePath);
                document.Validate(schemas, validationHandler);
            }
            else
            {
                // Reached when a DOCTYPE exists or no schema path was given: DTD validation in the
                // first case, otherwise schema validation that relies on schemas inside the
                // document or named by it.
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings
                {
                    ValidationType = document.DocumentType != null ? System.Xml.ValidationType.DTD : System.Xml.ValidationType.Schema
                };
                settings.ValidationEventHandler += validationHandler;
                if (document.DocumentType == null)
                {
                    settings.XmlResolver = new System.Xml.XmlUrlResolver();
                    // ProcessInlineSchema and ProcessSchemaLocation let the reader find schemas
                    // from the document itself; ReportValidationWarnings is needed for warnings to
                    // reach the handler at all.
                    settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema
                        | System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation
                        | System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
                }
                else
                {
                    // With no resolver, external DTD subsets and entities are not fetched; Parse
                    // is required because the default setting rejects a DOCTYPE.
                    settings.XmlResolver = null;
                    settings.DtdProcessing = System.Xml.DtdProcessing.Parse;
                }
                System.Xml.XmlReader reader = DoCreateXmlReader(xmlData, settings);

                // Reading to the end drives validation; the finally block closes the reader even
                // when the handler throws the limit exception.
                try
                {
                    // Pump the reader
                    while (reader.Read()) ;
                }
                finally
                {
                    reader.Close();
                }
            }
            return result;
        }

        public class Result
        {
            /// <summary>
            /// Turns false on any recorded event, so a warning alone also marks the document
            /// invalid.
            /// </summary>
            public bool m_IsValid;
            public List<string> m_ErrorMessages;
            public List<string> m_WarningMessages;

            public Result()
            {
                m_IsValid = true;
                m_ErrorMessages = new List<string>();
                m_WarningMessages = new List<string>();
            }
        }

    }

    public class FileXmlValidator : XmlValidator
    {
         public FileXmlValidator(long maxValidationEvents) : base(maxValidationEvents)
        { }

        public override XDocument DoLoadDocument(string xmlFile)
        {
            // Loads from a file path; the same path is opened again by DoCreateXmlReader in the
            // reader branch.
            return XDocument.Load(xmlFile);
        }

        public override System.Xml.XmlReader DoCreateXmlReader(string xmlFile, System.Xml.XmlReaderSettings settings)
        {
            return System.Xml.XmlReader.Create(xmlFile, settings);
        }
    }

    public class StringXmlValidator : XmlValidator
    {
        public StringXmlValidator(long maxValidationEvents) : base(maxValidationEvents)
        { }

        public override XDocument DoLoadDocument(string xmlString)
        {
            return XDocument.Parse(xmlString);
        }

        public override System.Xml.XmlReader DoCreateXmlReader(string xmlString, System.Xml.XmlReaderSettings settings)
        {
            // Wraps the string in a reader, since XmlReader.Create would otherwise treat a string
            // argument as a URI.
            return System.Xml.XmlReader.Create(new StringReader(xmlString), settings);
        }
    }
}
