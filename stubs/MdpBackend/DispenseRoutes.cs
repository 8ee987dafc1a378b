// Stand-in of the pharmacy back end: mdp/dispense routes.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Velranex.Prescription.Dtos.Mdp.Common;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using static MdpBackend.Answers;

namespace MdpBackend;

public static class DispenseRoutes
{
    public static void MapDispenseRoutes(this WebApplication app, Store store)
    {
        RouteGroupBuilder group = app.MapGroup("mdp/dispense");

        static string Receipt(MdpResponse prescription)
        {
            return $"Prescription {prescription.EntryId} ({prescription.PrescriptionData.NeakId}), dispensed {prescription.DispenseData?.DispenseDate:yyyy-MM-dd}\n"
                + string.Concat(prescription.DispensedProducts.Select(product =>
                    $"- product {product.EntryId}: device {product.Ttt?.Id}, title {product.DispenseTitle?.Id}, subsidization {product.SubsidizationCategory?.Id}\n"));
        }

        group.MapGet("receipt/{id:int}", (int id) => store.Read(id, prescription => Document(Receipt(prescription), "text/plain", $"receipt-{id}.txt")));
        group.MapGet("receipts/{ids}", (string ids) =>
        {
            List<int> entryIds = ids.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            int missing = entryIds.FirstOrDefault(id => !store.Prescriptions.ContainsKey(id));
            return missing != 0 ? NotFound("Prescription", missing)
                : Document(string.Concat(entryIds.Select(id => Receipt(store.Prescriptions[id]))), "text/plain", $"receipts-{string.Join("-", entryIds)}.txt");
        });
        // The subsidization categories of a product come from the "Subsidizations" section of appsettings.json.
        group.MapGet("subsidization/{productId:int}", (int productId, IConfiguration configuration) =>
            Results.Ok((configuration.GetSection($"Subsidizations:{productId}").Get<List<CodeNamePairDto>>() ?? new())
                .Select(category => new SubsidizationResponse { SubsidizationCategory = category })));

        group.MapPost("{id:int}", (int id, DispenseRequest request) => store.Change(id, prescription =>
        {
            if (prescription.DispenseData != null)
            {
                return Rule($"Prescription {id} is already dispensed.");
            }
            prescription.DispenseData = new DispenseDataResponse { DispenseDate = request.DispenseDate };
            prescription.DispensedProducts = (request.Products ?? new()).Select(store.DispensedProduct).ToList();
            return Results.Ok();
        }));
        group.MapPost("details/{id:int}", (int id, DispenseDetailsRequest request) => store.Dispensed(id, prescription =>
        {
            prescription.DispenseData.Patient = Store.Patient(request.Patient);
            return Results.Ok();
        }));
        group.MapPatch("{id:int}", (int id, Dictionary<string, object> data) => store.Dispensed(id, prescription =>
        {
            Patch(prescription.DispenseData, data);
            return Results.Ok();
        }));
        group.MapDelete("{id:int}", (int id) => store.Dispensed(id, prescription =>
        {
            prescription.DispenseData = null;
            prescription.DispensedProducts = new();
            return Results.Ok();
        }));

        group.MapPost("dispenseproduct/{id:int}", (int id, List<DispenseProductRequest> products) => store.Dispensed(id, prescription =>
        {
            prescription.DispensedProducts.AddRange(products.Select(store.DispensedProduct));
            return Results.Ok();
        }));
        group.MapPatch("dispenseproduct/{id:int}", (int id, List<EditProductRequest> edits) =>
            store.Dispensed(id, prescription => PatchProducts(prescription.DispensedProducts, edits)));
        group.MapDelete("dispenseproduct/{id:int}", (int id, [FromBody] List<int> entryIds) => store.Dispensed(id, prescription =>
        {
            prescription.DispensedProducts.RemoveAll(product => entryIds.Contains(product.EntryId));
            return Results.Ok();
        }));

        group.MapPost("review/{id:int}", (int id, ReviewDispenseRequest request) => store.Dispensed(id, prescription =>
        {
            prescription.DispenseData.ReviewDescription = request.ReviewDescription;
            return Results.Ok();
        }));
        group.MapDelete("review/{id:int}", (int id) => store.Dispensed(id, prescription =>
        {
            prescription.DispenseData.ReviewDescription = null;
            return Results.Ok();
        }));
    }
}
