// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListRequestBuilder.
    /// </summary>
    public class PartListRequestBuilder : BaseRequestBuilder, IPartListRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListRequestBuilder.
        /// </summary>
        public PartListRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Gets the request builder for ProductData.
        /// </summary>
        /// <returns>The request builder for ProductData.</returns>
        public IPartListProductCollectionRequestBuilder ProductData
        {
            // Every property below builds a fresh builder, each adding one fixed segment to the
            // part-list URL.
            get
            {
                // "product-data" gives the collection builder, which is then indexed by pdId to
                // reach a single product.
                return new PartListProductCollectionRequestBuilder(this.AppendSegmentToRequestUrl("product-data"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for ProductSearch.
        /// </summary>
        /// <returns>The request builder for ProductSearch.</returns>
        public IPartListProductSearchRequestBuilder ProductSearch
        {
            get
            {
                // The "product-search" builder needs options that carry the search filter.
                return new PartListProductSearchRequestBuilder(this.AppendSegmentToRequestUrl("product-search"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for ProductSearchShowColumns.
        /// </summary>
        /// <returns>The request builder for ProductSearchShowColumns.</returns>
        public IPartListProductSearchShowColumnsRequestBuilder ProductSearchShowColumns
        {
            get
            {
                // The segment is "search-show-columns", which does not follow the property name,
                // so the name cannot be used to derive the path.
                return new PartListProductSearchShowColumnsRequestBuilder(this.AppendSegmentToRequestUrl("search-show-columns"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for ProductionProcesses.
        /// </summary>
        /// <returns>The request builder for ProductionProcesses.</returns>
        public IPartListProductionProcessesRequestBuilder ProductionProcesses
        {
            get
            {
                // Appends "production-processes" to the part-list URL.
                return new PartListProductionProcessesRequestBuilder(this.AppendSegmentToRequestUrl("production-processes"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for MaterialGroups.
        /// </summary>
        /// <returns>The request builder for MaterialGroups.</returns>
        public IPartListMaterialGroupsRequestBuilder MaterialGroups
        {
            get
            {
                // Appends "material-groups" to the part-list URL.
                return new PartListMaterialGroupsRequestBuilder(this.AppendSegmentToRequestUrl("material-groups"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for ProductionCodes.
        /// </summary>
        /// <returns>The request builder for ProductionCodes.</returns>
        public IPartListProductionCodesRequestBuilder ProductionCodes
        {
            get
            {
                // Appends "production-codes" to the part-list URL.
                return new PartListProductionCodesRequestBuilder(this.AppendSegmentToRequestUrl("production-codes"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for Units.
        /// </summary>
        /// <returns>The request builder for Units.</returns>
        public IPartListUnitsRequestBuilder Units
        {
            get
            {
                // Appends "units" to the part-list URL; only the builder for this segment is built
                // here.
                return new PartListUnitsRequestBuilder(this.AppendSegmentToRequestUrl("units"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for UnitCalculations.
        /// </summary>
        /// <returns>The request builder for UnitCalculations.</returns>
        public IPartListUnitCalculationsRequestBuilder UnitCalculations
        {
            get
            {
                // Appends "unit-calculations" to the part-list URL.
                return new PartListUnitCalculationsRequestBuilder(this.AppendSegmentToRequestUrl("unit-calculations"), this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for AllowanceGroups.
        /// </summary>
        /// <returns>The request builder for AllowanceGroups.</returns>
        public IPartListAllowanceGroupsRequestBuilder AllowanceGroups
        {
            get
            {
                // Appends "allowance-groups" to the part-list URL; this is the only reference list
                // that is typed.
                return new PartListAllowanceGroupsRequestBuilder(this.AppendSegmentToRequestUrl("allowance-groups"), this.Client);
            }
        }
    }
}
