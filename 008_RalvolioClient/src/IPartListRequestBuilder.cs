/*
 * Root builder contract for the part-list lookups: each property hands back a builder for one
 * resource, and ProductData must first be indexed by a product ID before a request can be built.
 * In ServiceClient this root URL is the Python server base plus /part-list.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductCollectionRequestBuilder ProductData { get; }
        IPartListProductSearchRequestBuilder ProductSearch { get; }
        IPartListProductSearchShowColumnsRequestBuilder ProductSearchShowColumns { get; }
        IPartListProductionProcessesRequestBuilder ProductionProcesses { get; }
        IPartListMaterialGroupsRequestBuilder MaterialGroups { get; }
        IPartListProductionCodesRequestBuilder ProductionCodes { get; }
        IPartListUnitsRequestBuilder Units { get; }
        IPartListUnitCalculationsRequestBuilder UnitCalculations { get; }
        IPartListAllowanceGroupsRequestBuilder AllowanceGroups { get; }
    }
}
