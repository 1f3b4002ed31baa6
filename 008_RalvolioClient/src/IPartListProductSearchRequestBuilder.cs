/*
 * Builder contract that builds the product search request from caller-supplied query or header
 * options.
 */
using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    public interface IPartListProductSearchRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductSearchRequest Request(IEnumerable<Option> options);
    }
}
