// Stand-in of the pharmacy back end: mdp/prescription routes.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using static MdpBackend.Answers;

namespace MdpBackend;

public static class PrescriptionRoutes
{
    public static void MapPrescriptionRoutes(this WebApplication app, Store store)
    {
        RouteGroupBuilder group = app.MapGroup("mdp/prescription");

        // The query parameters are equality filters on PrescriptionData members.
        IEnumerable<MdpResponse> Filter(IQueryCollection query)
        {
            return store.Prescriptions.Values.Where(item => query.All(filter => Matches(item.PrescriptionData, filter.Key, filter.Value)));
        }

        group.MapGet("", (HttpRequest request) => Results.Ok(Filter(request.Query)));
        group.MapGet("header", (HttpRequest request) => Results.Ok(Filter(request.Query).Select(item => new MdpResponse
        {
            EntryId = item.EntryId,
            PrescriptionData = item.PrescriptionData,
            DispenseData = item.DispenseData,
            FinanceData = item.FinanceData,
            Remark = item.Remark
        })));
        group.MapGet("count", (HttpRequest request) => Results.Ok(Filter(request.Query).Count()));
        group.MapGet("extrabarcode", (string barcodeString) =>
        {
            MdpResponse found = store.Prescriptions.Values.FirstOrDefault(item => item.PrescriptionData.NeakId == barcodeString);
            return found == null ? Results.Ok() : Results.Ok(new MdpBarcodeResponse { PrescriptionData = found.PrescriptionData });
        });
        group.MapGet("dispensetime", (DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate) =>
            Results.Ok(store.DispensedBetween(dispenseStartDate, dispenseEndDate)));
        group.MapGet("dispensetime/count", (DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate) =>
            Results.Ok(store.DispensedBetween(dispenseStartDate, dispenseEndDate).Count()));

        group.MapPost("", (MdpRequest request) => Results.Ok(store.Create(request)));
        group.MapPatch("{id:int}", (int id, Dictionary<string, object> data) => store.Change(id, prescription =>
        {
            Patch(prescription.PrescriptionData, data);
            return Results.Ok();
        }));
        group.MapPut("{id:int}/remark", (int id, RemarkRequest request) => store.Change(id, prescription =>
        {
            prescription.Remark = request.Remark;
            return Results.Ok();
        }));
        group.MapPost("{id:int}/close", (int id) => store.Change(id, _ =>
        {
            store.Closed.Add(id);
            return Results.Ok();
        }));
        group.MapPost("{id:int}/open", (int id) => store.Read(id, _ =>
        {
            store.Closed.Remove(id);
            return Results.Ok();
        }));
        group.MapDelete("{id:int}", (int id) => store.Change(id, _ =>
        {
            store.Prescriptions.Remove(id);
            return Results.Ok();
        }));

        group.MapPost("prescriptionproduct/{id:int}", (int id, List<MdpProductRequest> products) => store.Change(id, prescription =>
        {
            prescription.PrescriptionProducts.AddRange(products.Select(store.Product));
            return Results.Ok(prescription);
        }));
        group.MapPatch("prescriptionproduct/{id:int}", (int id, List<EditProductRequest> edits) =>
            store.Change(id, prescription => PatchProducts(prescription.PrescriptionProducts, edits)));
        group.MapDelete("prescriptionproduct/{id:int}", (int id, [FromBody] List<int> entryIds) => store.Change(id, prescription =>
        {
            prescription.PrescriptionProducts.RemoveAll(product => entryIds.Contains(product.EntryId));
            return Results.Ok();
        }));
    }
}
