// Stand-in of the pharmacy back end: shared answers and the PATCH by member path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Core.Shared.General;
using Velranex.Prescription.Dtos.Mdp.Common;
using Velranex.Prescription.Dtos.Mdp.Request;

namespace MdpBackend;

public static class Answers
{
    public static IResult Fail(int status, ApiResultType type, string message)
    {
        return Results.Json(new { type = type.ToString(), message }, statusCode: status);
    }

    public static IResult NotFound(string what, object id)
    {
        return Fail(StatusCodes.Status404NotFound, ApiResultType.LogicError, $"{what} {id} not found.");
    }

    public static IResult Rule(string message)
    {
        return Fail(StatusCodes.Status409Conflict, ApiResultType.LogicError, message);
    }

    public static IResult Document(string text, string contentType, string fileName)
    {
        return Results.File(Encoding.UTF8.GetBytes(text), contentType, fileName);
    }

    public static CodeNamePairDto Code(int? id)
    {
        return id == null ? null : new CodeNamePairDto { Id = id.Value };
    }

    public static T Clone<T>(T value)
    {
        return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value));
    }

    /// <summary>
    /// Sets each member path (levels split by '/', any case) of the record to its new value.
    /// </summary>
    public static void Patch(object record, IDictionary<string, object> data)
    {
        foreach (KeyValuePair<string, object> change in data)
        {
            (object owner, PropertyInfo property) = Member(record, change.Key, true);
            property.SetValue(owner, change.Value is JsonElement json ? json.Deserialize(property.PropertyType, JsonSerializerOptions.Web) : change.Value);
        }
    }

    /// <summary>
    /// Patches the products named by entry id; an unknown one is not found.
    /// </summary>
    public static IResult PatchProducts<T>(List<T> products, List<EditProductRequest> edits) where T : EntityBase
    {
        foreach (EditProductRequest edit in edits)
        {
            T product = products.Find(item => item.EntryId == edit.ProductEntryId);
            if (product == null)
            {
                return NotFound("Product", edit.ProductEntryId);
            }
            Patch(product, edit.PathData ?? new Dictionary<string, object>());
        }
        return Results.Ok();
    }

    /// <summary>
    /// Whether the value at the member path equals the expected text.
    /// </summary>
    public static bool Matches(object record, string path, string expected)
    {
        (object owner, PropertyInfo property) = Member(record, path, false);
        string value = Convert.ToString(owner == null ? null : property.GetValue(owner), CultureInfo.InvariantCulture);
        return string.Equals(value ?? string.Empty, expected, StringComparison.OrdinalIgnoreCase);
    }

    private static (object Owner, PropertyInfo Property) Member(object record, string path, bool create)
    {
        object owner = record;
        PropertyInfo property = null;
        foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            if (property != null)
            {
                object value = property.GetValue(owner);
                if (value == null && create)
                {
                    value = Activator.CreateInstance(property.PropertyType);
                    property.SetValue(owner, value);
                }
                if (value == null)
                {
                    return (null, property);
                }
                owner = value;
            }
            property = owner.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                ?? throw new ArgumentException($"Unknown member '{name}' in '{path}'.");
        }
        return property == null ? throw new ArgumentException("Empty member path.") : (owner, property);
    }
}
