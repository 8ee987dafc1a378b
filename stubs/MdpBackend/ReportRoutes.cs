// Stand-in of the pharmacy back end: mdp/finance/report and mdp/finance/report/neak routes. NEAK is not
// reached; its answers only move the report's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Velranex.Prescription.Dtos.Mdp.Common;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Dtos.Neak;
using Velranex.Prescription.Dtos.Request;
using Velranex.Prescription.Shared.FinanceReport;
using static MdpBackend.Answers;

namespace MdpBackend;

public static class ReportRoutes
{
    private static readonly string[] ProductColumns = { "DispensedTtt", "PrescribedTtt", "FinancialCode", "LegalType", "MagistralFeeClass", "SubsidizationCategory" };

    private static CodeNamePairDto[] Columns(FinanceReportProductResponse product)
    {
        return new[] { product.DispensedTtt, product.PrescribedTtt, product.FinancialCode, product.LegalType, product.MagistralFeeClass, product.SubsidizationCategory };
    }

    public static void MapReportRoutes(this WebApplication app, Store store)
    {
        RouteGroupBuilder group = app.MapGroup("mdp/finance/report");

        IEnumerable<FinanceReportHeaderResponse> ByState(FinanceReportSubMissionState? reportState)
        {
            return store.Reports.Values.Where(report => reportState == null || report.State == reportState);
        }

        static IEnumerable<FinanceReportPrescriptionResponse> Filter(List<FinanceReportPrescriptionResponse> prescriptions, int? neakLegalTypeId, int? neakFinancialCodeId)
        {
            return prescriptions.Where(item => item.Products.Any(product =>
                (neakLegalTypeId == null || product.LegalType?.Id == neakLegalTypeId) && (neakFinancialCodeId == null || product.FinancialCode?.Id == neakFinancialCodeId)));
        }

        group.MapGet("generateprescriptionidentity", () => Results.Json(store.NewIdentity()));
        group.MapGet("", (FinanceReportSubMissionState? reportState) => Results.Ok(ByState(reportState)));
        group.MapGet("count", (FinanceReportSubMissionState? reportState) => Results.Ok(ByState(reportState).Count()));
        group.MapPost("", (GeneratePrescriptionReportRequest request) =>
        {
            FinanceReportHeaderResponse report = new() { EntryId = store.NextId(), StartDate = request.StartDate, EndDate = request.EndDate, State = FinanceReportSubMissionState.Draft };
            store.Reports[report.EntryId] = report;
            store.ReportPrescriptions[report.EntryId] = new();
            return Results.Ok();
        });
        group.MapPut("{id:int}", (int id, FinanceReportHeaderRequest request) => store.Report(id, (report, _) =>
        {
            report.StartDate = request.StartDate;
            report.EndDate = request.EndDate;
            return Results.Ok();
        }));
        group.MapDelete("{id:int}", (int id) => store.Report(id, (_, _) =>
        {
            store.Reports.Remove(id);
            store.ReportPrescriptions.Remove(id);
            return Results.Ok();
        }));

        // Each financed prescription comes in with the named dispensed products; the prescribed Ttt is found through PrescriptionProductEntryId.
        group.MapPost("{id:int}/prescription", (int id, FinanceReportPrescriptionType prescriptionType, List<MdpReportProductRequest> items) => store.Report(id, (_, prescriptions) =>
        {
            List<FinanceReportPrescriptionResponse> added = new();
            foreach (MdpReportProductRequest item in items)
            {
                if (!store.Prescriptions.TryGetValue(item.PrescriptionEntryId, out MdpResponse prescription))
                {
                    return NotFound("Prescription", item.PrescriptionEntryId);
                }
                List<DispenseProductResponse> products = prescription.DispensedProducts.FindAll(product => item.DispenseProductEntryIds.Contains(product.EntryId));
                added.Add(new FinanceReportPrescriptionResponse
                {
                    EntryId = store.NextId(),
                    PrescriptionEntryId = prescription.EntryId,
                    PrescriptionIdentity = store.NewIdentity(),
                    PrescriptionType = prescriptionType,
                    Products = products.ConvertAll(product => new FinanceReportProductResponse
                    {
                        DispensedTtt = product.Ttt,
                        PrescribedTtt = prescription.PrescriptionProducts.Find(prescribed => prescribed.EntryId == product.PrescriptionProductEntryId)?.Ttt,
                        FinancialCode = product.NeakFinancialCode,
                        LegalType = product.NeakLegalType,
                        MagistralFeeClass = product.NeakMagistralFeeClass,
                        SubsidizationCategory = product.SubsidizationCategory
                    })
                });
            }
            prescriptions.AddRange(added);
            return Results.Ok();
        }));
        group.MapGet("{id:int}/prescription", (int id, int? neakLegalTypeId, int? neakFinancialCodeId) => store.Report(id, (_, prescriptions) =>
            Results.Ok(new FinanceReportResponse { Prescriptions = Filter(prescriptions, neakLegalTypeId, neakFinancialCodeId).ToList() })));
        group.MapGet("{id:int}/prescription/count", (int id, int? neakLegalTypeId, int? neakFinancialCodeId) => store.Report(id, (_, prescriptions) =>
            Results.Ok(Filter(prescriptions, neakLegalTypeId, neakFinancialCodeId).Count())));
        group.MapPut("{id:int}/prescription/{prescriptionId:int}", (int id, int prescriptionId, FinanceReportPrescriptionRequest request) => store.Report(id, (_, prescriptions) =>
        {
            FinanceReportPrescriptionResponse entry = prescriptions.Find(item => item.EntryId == prescriptionId);
            if (entry == null)
            {
                return NotFound("Report prescription", prescriptionId);
            }
            entry.PrescriptionIdentity = request.PrescriptionIdentity;
            entry.PrescriptionType = request.PrescriptionType;
            entry.Products = (request.Products ?? new()).ConvertAll(product => new FinanceReportProductResponse
            {
                DispensedTtt = Code(product.DispensedTttId),
                PrescribedTtt = Code(product.PrescribedTttId),
                FinancialCode = Code(product.FinancialCodeId),
                LegalType = Code(product.LegalTypeId),
                MagistralFeeClass = Code(product.MagistralFeeClassId),
                SubsidizationCategory = Code(product.SubsidizationCategoryId)
            });
            return Results.Ok();
        }));
        group.MapDelete("{id:int}/prescription/{prescriptionId:int}", (int id, int prescriptionId) => store.Report(id, (_, prescriptions) =>
            prescriptions.RemoveAll(item => item.EntryId == prescriptionId) == 0 ? NotFound("Report prescription", prescriptionId) : Results.Ok()));

        // One result for an empty report, and one for each product missing a code list reference.
        group.MapGet("{id:int}/validate", (int id) => store.Report(id, (_, prescriptions) =>
        {
            List<ValidateReportResponse> results = new();
            if (prescriptions.Count == 0)
            {
                results.Add(new ValidateReportResponse { ErrorMessage = $"Report {id} has no prescriptions." });
            }
            foreach (FinanceReportPrescriptionResponse prescription in prescriptions)
            {
                for (int index = 0; index < prescription.Products.Count; index++)
                {
                    CodeNamePairDto[] columns = Columns(prescription.Products[index]);
                    string[] missing = ProductColumns.Where((_, column) => columns[column] == null).ToArray();
                    if (missing.Length > 0)
                    {
                        results.Add(new ValidateReportResponse { ErrorMessage = $"Prescription {prescription.PrescriptionIdentity}, product {index + 1}: missing {string.Join(", ", missing)}." });
                    }
                }
            }
            return Results.Ok(results);
        }));
        group.MapGet("{id:int}/excel", (int id) => store.Report(id, (_, prescriptions) =>
            Document(string.Join(",", new[] { "PrescriptionIdentity", "PrescriptionType" }.Concat(ProductColumns)) + "\n"
                + string.Concat(prescriptions.SelectMany(prescription => prescription.Products.Select(product =>
                    string.Join(",", new[] { prescription.PrescriptionIdentity, prescription.PrescriptionType.ToString() }.Concat(Columns(product).Select(code => code?.Id.ToString()))) + "\n"))),
                "text/csv", $"report-{id}.csv")));
        group.MapGet("{id:int}/{part}", (int id, PrescriptionReportPart part) => store.Report(id, (report, prescriptions) =>
            Document(part == PrescriptionReportPart.Summary
                    ? $"Report {id}\nPeriod: {report.StartDate:yyyy-MM-dd} - {report.EndDate:yyyy-MM-dd}\nState: {report.State}\nPrescriptions: {prescriptions.Count}\nProducts: {prescriptions.Sum(item => item.Products.Count)}\n"
                    : string.Concat(prescriptions.Select(item => $"{item.PrescriptionIdentity} ({item.PrescriptionType}): prescription {item.PrescriptionEntryId}, {item.Products.Count} product(s)\n")),
                "text/plain", $"report-{id}-{part}.txt")));

        MapNeakRoutes(app.MapGroup("mdp/finance/report/neak"), store);
    }

    private static void MapNeakRoutes(RouteGroupBuilder group, Store store)
    {
        // A blank NEAK login token is refused.
        static IResult Token(string neakLoginToken, Func<IResult> action)
        {
            return string.IsNullOrWhiteSpace(neakLoginToken) ? Rule("The NEAK login token is missing.") : action();
        }

        IResult WithToken(string neakLoginToken, int id, Func<FinanceReportHeaderResponse, IResult> action)
        {
            return Token(neakLoginToken, () => store.Report(id, (report, _) => action(report)));
        }

        static IResult Moved(FinanceReportHeaderResponse report, FinanceReportSubMissionState state)
        {
            report.State = state;
            return Results.Ok(new SubmittedReportResponse { State = state });
        }

        group.MapPost("{id:int}/submit", (int id, SubmitReportToNeakRequest request) =>
            WithToken(request.NeakLoginToken, id, report => Moved(report, FinanceReportSubMissionState.Submitted)));
        group.MapPost("{id:int}/change", (int id, NeakLoginTokenRequest request) =>
            WithToken(request.NeakLoginToken, id, report => Moved(report, FinanceReportSubMissionState.Submitted)));
        group.MapPost("{id:int}/validate", (int id, ValidateSubmittedReportRequest request) =>
            WithToken(request.NeakLoginToken, id, _ => Results.Ok()));
        group.MapPost("{id:int}/acknowledge", (int id, NeakLoginTokenRequest request) =>
            WithToken(request.NeakLoginToken, id, report => Moved(report, FinanceReportSubMissionState.Acknowledged)));
        group.MapPost("{id:int}/update", (int id, NeakLoginTokenRequest request) => WithToken(request.NeakLoginToken, id, report =>
            report.State == FinanceReportSubMissionState.Submitted ? Moved(report, FinanceReportSubMissionState.Processed) : Results.Ok()));
        group.MapPost("updateall", (NeakLoginTokenRequest request) => Token(request.NeakLoginToken, () =>
        {
            foreach (FinanceReportHeaderResponse report in store.Reports.Values.Where(report => report.State == FinanceReportSubMissionState.Submitted))
            {
                report.State = FinanceReportSubMissionState.Processed;
            }
            return Results.Ok();
        }));
        group.MapPost("{id:int}/downloadattachment", (int id, NeakLoginTokenRequest request) => WithToken(request.NeakLoginToken, id, report =>
            Document($"NEAK attachment of report {id}\nState: {report.State}\n", "text/plain", $"neak-{id}.txt")));
    }
}
