// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Velranex.Core.Models.Technical.Query;

/// <summary>
/// Equality filters sent as query parameters. A name added again replaces its value.
/// </summary>
public class QueryObject
{
    private readonly Dictionary<string, object> filters = new();

    public void AddFilter(string name, object value, FilterType filterType = FilterType.Equal)
    {
        filters[name] = value;
    }

    public Dictionary<string, string> GetQueryParams()
    {
        Dictionary<string, string> queryParams = new();
        foreach (KeyValuePair<string, object> filter in filters)
        {
            queryParams[filter.Key] = filter.Value switch
            {
                DateTime date => date.ToString("o", CultureInfo.InvariantCulture),
                DateTimeOffset date => date.ToString("o", CultureInfo.InvariantCulture),
                _ => Convert.ToString(filter.Value, CultureInfo.InvariantCulture)
            };
        }
        return queryParams;
    }
}
