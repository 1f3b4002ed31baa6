// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListProductSearchShowColumnsRequestBuilder.
    /// </summary>
    public class PartListProductSearchShowColumnsRequestBuilder : BaseRequestBuilder, IPartListProductSearchShowColumnsRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListProductSearchShowColumnsRequestBuilder.
        /// </summary>
        public PartListProductSearchShowColumnsRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListProductSearchShowColumnsRequest Request()
        {
            // Builds a new request per call, with no options.
            return new PartListProductSearchShowColumnsRequest(this.RequestUrl, this.Client);
        }
    }
}
