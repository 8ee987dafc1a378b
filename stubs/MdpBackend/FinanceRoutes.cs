// Stand-in of the pharmacy back end: mdp/finance routes.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using static MdpBackend.Answers;

namespace MdpBackend;

public static class FinanceRoutes
{
    public static void MapFinanceRoutes(this WebApplication app, Store store)
    {
        RouteGroupBuilder group = app.MapGroup("mdp/finance");

        // Stores the finance data on the prescription and the NEAK codes on the named dispensed products.
        group.MapPost("{id:int}", (int id, FinanceRequest request) => store.Dispensed(id, prescription =>
        {
            List<FinanceProductRequest> products = request.Products ?? new();
            FinanceProductRequest unknown = products.Find(product => !prescription.DispensedProducts.Exists(item => item.EntryId == product.DispenseProductEntryId));
            if (unknown != null)
            {
                return NotFound("Dispensed product", unknown.DispenseProductEntryId);
            }
            foreach (FinanceProductRequest product in products)
            {
                DispenseProductResponse dispensed = prescription.DispensedProducts.Find(item => item.EntryId == product.DispenseProductEntryId);
                dispensed.NeakFinancialCode = Code(product.NeakFinancialCodeId);
                dispensed.NeakLegalType = Code(product.NeakLegalTypeId);
                dispensed.NeakMagistralFeeClass = Code(product.NeakMagistralFeeClassId);
            }
            prescription.FinanceData = new FinanceDataResponse
            {
                DoctorStampNumber = request.DoctorStampNumber,
                DoctorPraxisOrganizationCode = request.DoctorPraxisOrganizationCode,
                PatientSsn = request.PatientSsn,
                PatientBirthDate = request.PatientBirthDate
            };
            return Results.Ok();
        }));
        group.MapPatch("{id:int}", (int id, Dictionary<string, object> data) => store.Change(id, prescription =>
        {
            if (prescription.FinanceData == null)
            {
                return Rule($"Prescription {id} has no finance data.");
            }
            Patch(prescription.FinanceData, data);
            return Results.Ok();
        }));
        group.MapPatch("financeinfo/{id:int}", (int id, List<EditProductRequest> edits) =>
            store.Dispensed(id, prescription => PatchProducts(prescription.DispensedProducts, edits)));
        group.MapDelete("{id:int}", (int id) => store.Change(id, prescription =>
        {
            prescription.FinanceData = null;
            return Results.Ok();
        }));

        group.MapGet("financedproducts", (DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate, bool? neakReported) =>
            Results.Ok(store.Financed(dispenseStartDate, dispenseEndDate, neakReported)
                .Select(item => new FinancedProductsResponse { PrescriptionEntryId = item.EntryId, Products = item.DispensedProducts })));
        group.MapGet("financedproducts/count", (DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate, bool? neakReported) =>
            Results.Ok(store.Financed(dispenseStartDate, dispenseEndDate, neakReported).Count()));
        group.MapGet("financedproductids", (DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate, bool? neakReported) =>
            Results.Ok(store.Financed(dispenseStartDate, dispenseEndDate, neakReported).Select(item => new FinancedProductIdsResponse
            {
                PrescriptionEntryId = item.EntryId,
                DispenseProductEntryIds = item.DispensedProducts.ConvertAll(product => product.EntryId)
            })));
        // A product without a NEAK financial code or legal type makes its prescription invalid for a report.
        group.MapGet("financedproducts/invalid", (DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate) =>
            Results.Ok(store.Financed(dispenseStartDate, dispenseEndDate, null)
                .Select(item => new InvalidPrescriptionForFinanceReportResponse
                {
                    PrescriptionEntryId = item.EntryId,
                    Products = item.DispensedProducts
                        .Where(product => product.NeakFinancialCode == null || product.NeakLegalType == null)
                        .Select(product => new InvalidProductForFinanceReportResponse
                        {
                            DispenseProductEntryId = product.EntryId,
                            Reason = product.NeakFinancialCode == null ? "The NEAK financial code is missing." : "The NEAK legal type is missing."
                        })
                        .ToList()
                })
                .Where(item => item.Products.Count > 0)));
    }
}
