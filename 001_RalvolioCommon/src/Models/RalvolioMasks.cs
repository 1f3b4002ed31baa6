/*
 * Defines data-definition models: a mask lists labeled fields, selection and search definitions
 * name a data source plus id and data field names, and an edit definition ties a mask id to a data
 * source. BaseField is generic over its label, so mask fields use the styled Label class while
 * search and show fields use plain strings.
 */
namespace Ralvolio.Common.Models
{
    public class BaseField<TLabel>
    {
        /// <summary>
        /// Required members must be set in object initializers, and System.Text.Json fails
        /// deserialization when any of them is missing from the JSON.
        /// </summary>
        public required string DataFieldName { get; set; }
        public required TLabel Label { get; set; }
        public required string Type { get; set; }
    }
    public class Field<TLabel> : BaseField<TLabel>
    {
        public bool ReadOnly { get; set; } = false;
        public string? TypeId { get; set; } = null;
    }
    public class DataDefinition
    {
        public required string Id { get; set; }
        public string Description { get; set; }
    }
    public class Label
    {
        public required string Text { get; set; }
        public bool Bold { get; set; } = false;
        public string Color { get; set; }
    }
    public class DataMaskDefinition : DataDefinition
    {
        public required List<Field<Label>> Fields { get; set; }
    }
    public class DataSelectionDefinition: DataDefinition
    {
        public required string DataSource { get; set; }
        public required string IdFieldName { get; set; }
        public required string DataFieldName { get; set; }
    }
    public class DataSearchDefinition : DataSelectionDefinition
    {
        public required string DataSearch { get; set; }
        public List<BaseField<string>>? ShowFields { get; set; }
        public List<BaseField<string>>? SearchFields { get; set; }
    }
    public class DataEditDefinitionDefinition : DataDefinition
    {
        public required string DataMaskId { get; set; }
        public required string DataSource { get; set; }
        public string? DefaultDataSource { get; set; }
    }
}
