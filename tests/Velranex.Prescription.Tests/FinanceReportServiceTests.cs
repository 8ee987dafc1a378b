/*
 * Tests the finance report service and the NEAK submission service against the shared Backend:
 * report create, list, count, edit and delete, the prescriptions attached to a report, validation,
 * downloads, and the report state that NEAK calls produce. Most tests create a fresh report, and
 * through ReportWithPrescription a financed prescription attached to it, then pick results out by
 * the new entry id. Other tests can leave records in the same backend, so counts are compared
 * against a value read first or kept to one report. Failed or refused calls are checked through
 * neutral results such as null, false or a default tuple, and through the callbacks they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Models.MdpFinanceReport;
using Velranex.Prescription.Models.MdpFinanceReportNeak;
using Velranex.Prescription.Shared.FinanceReport;
using Xunit;

namespace Velranex.Prescription.Tests;

[Collection("backend")]
public class FinanceReportServiceTests
{
    /// <summary>
    /// A fixed UTC instant, so each financed prescription made by ReportWithPrescription gets the
    /// same known dispense date.
    /// </summary>
    private static readonly DateTimeOffset DispenseDate = new(1996, 2, 3, 10, 0, 0, TimeSpan.Zero);
    private readonly Backend backend;

    public FinanceReportServiceTests(Backend backend)
    {
        this.backend = backend;
    }

    /// <summary>A report holding one financed prescription with both of its products.</summary>
    private async Task<(int ReportId, MdPrescription Prescription)> ReportWithPrescription()
    {
        MdPrescription prescription = await backend.CreateFinanced(DispenseDate);
        int reportId = await backend.CreateReport();
        // All of the prescription's dispensed product ids are passed, so the report entry carries
        // both products; later tests expect two products, with prescribed TTT ids 101 and 102.
        await backend.Reports.ReportAddPrescription(reportId, FinanceReportPrescriptionType.Magistral, new[]
        {
            new FinancedProductIds { PrescriptionEntryId = prescription.EntryId, DispenseProductEntryIds = prescription.DispensedProducts.ConvertAll(product => product.EntryId) }
        });
        return (reportId, prescription);
    }

    /// <summary>
    /// Reads the state from the unfiltered report list, so a report is found whatever state it is
    /// in; the report must still exist for Find to return it.
    /// </summary>
    private async Task<FinanceReportSubMissionState> State(int reportId)
    {
        return (await backend.Reports.GetReport()).Find(report => report.EntryId == reportId).State;
    }

    /// <summary>
    /// Reads the stream from its current position to the end; the reader is not disposed, so the
    /// stream is left open.
    /// </summary>
    private static async Task<string> Text(Stream stream)
    {
        return await new StreamReader(stream).ReadToEndAsync();
    }

    [Fact]
    public async Task EachGeneratedPrescriptionIdentityIsNew()
    {
        // Two calls in a row must give two different, non-empty identities.
        string first = await backend.Reports.GeneratePrescriptionIdentity();
        string second = await backend.Reports.GeneratePrescriptionIdentity();

        Assert.False(string.IsNullOrEmpty(first));
        Assert.NotEqual(first, second);
    }

    [Fact]
    public async Task ReportIsCreatedListedCountedEditedAndDeleted()
    {
        int reportId = await backend.CreateReport();
        // The Draft count is taken after the report is created, so after deletion the expected
        // value is this count minus one, whatever other drafts the backend holds.
        int drafts = await backend.Reports.GetReportCount(FinanceReportSubMissionState.Draft);
        FinanceReportHeader report = (await backend.Reports.GetReport(FinanceReportSubMissionState.Draft)).Find(item => item.EntryId == reportId);

        // Moves EndDate to ten days after StartDate, then rereads it from the unfiltered list to
        // show the edit was stored.
        report.EndDate = report.StartDate.AddDays(10);
        Assert.True(await backend.Reports.EditReport(reportId, report));
        Assert.Equal(report.EndDate, (await backend.Reports.GetReport()).Find(item => item.EntryId == reportId).EndDate);
        // A new report is still a draft, so it must not appear in the Submitted list.
        Assert.DoesNotContain(await backend.Reports.GetReport(FinanceReportSubMissionState.Submitted), item => item.EntryId == reportId);
        Assert.True(await backend.Reports.DeleteReport(reportId));
        Assert.Equal(drafts - 1, await backend.Reports.GetReportCount(FinanceReportSubMissionState.Draft));
    }

    [Fact]
    public async Task ReportPrescriptionsAreAddedFilteredEditedAndDeleted()
    {
        (int reportId, MdPrescription prescription) = await ReportWithPrescription();

        FinanceReportPrescription entry = Assert.Single((await backend.Reports.GetReportPrescription(reportId)).Prescriptions);
        Assert.Equal(prescription.EntryId, entry.PrescriptionEntryId);
        Assert.Equal(FinanceReportPrescriptionType.Magistral, entry.PrescriptionType);
        Assert.Equal(new[] { 101, 102 }, entry.Products.ConvertAll(product => product.PrescribedTtt.Id));
        // The filter ids match the second dispensed product (legal type 42, financial code 31), so
        // the count for the report is 1; legal type 99 matches none and gives an empty list.
        Assert.Equal(1, await backend.Reports.GetReportPrescriptionCount(reportId, neakLegalTypeId: 42, neakFinancialCodeId: 31));
        Assert.Empty((await backend.Reports.GetReportPrescription(reportId, neakLegalTypeId: 99)).Prescriptions);

        entry.PrescriptionIdentity = "RX-EDITED";
        // A tuple assignment sets both codes on every product; product 1 is read back later with
        // subsidization id 61.
        entry.Products.ForEach(product => (product.MagistralFeeClass, product.SubsidizationCategory) = (Backend.Code(51), Backend.Code(61)));
        Assert.True(await backend.Reports.EditReportPrescription(reportId, entry.EntryId, entry));
        FinanceReportPrescription edited = Assert.Single((await backend.Reports.GetReportPrescription(reportId)).Prescriptions);
        Assert.Equal("RX-EDITED", edited.PrescriptionIdentity);
        Assert.Equal(61, edited.Products[1].SubsidizationCategory.Id);
        Assert.True(await backend.Reports.DeleteReportPrescription(reportId, entry.EntryId));
        // After the only entry is deleted, the report has zero prescriptions.
        Assert.Equal(0, await backend.Reports.GetReportPrescriptionCount(reportId));
    }

    [Fact]
    public async Task ValidationListsWhatTheReportLacks()
    {
        int emptyReport = await backend.CreateReport();
        (int reportId, _) = await ReportWithPrescription();

        // A report with no prescriptions gives exactly one result, which mentions "no
        // prescriptions".
        ValidationResult empty = Assert.Single(await backend.Reports.ValidateReport(emptyReport));
        // This result is read before the codes are set, so it reports the missing fields; the
        // rereads below run after the edit.
        List<ValidationResult> incomplete = await backend.Reports.ValidateReport(reportId);
        FinanceReportPrescription entry = (await backend.Reports.GetReportPrescription(reportId)).Prescriptions[0];
        entry.Products.ForEach(product => (product.MagistralFeeClass, product.SubsidizationCategory) = (Backend.Code(51), Backend.Code(61)));
        await backend.Reports.EditReportPrescription(reportId, entry.EntryId, entry);

        Assert.Contains("no prescriptions", empty.ErrorMessage);
        // Two results are expected, and the second names both missing fields together; after the
        // codes are set at 105–106, validation returns an empty list.
        Assert.Equal(2, incomplete.Count);
        Assert.Contains("MagistralFeeClass, SubsidizationCategory", incomplete[1].ErrorMessage);
        Assert.Empty(await backend.Reports.ValidateReport(reportId));
        // An unknown report id gives null rather than an empty list.
        Assert.Null(await backend.Reports.ValidateReport(-1));
    }

    [Fact]
    public async Task ReportPartsAndSpreadsheetAreDownloaded()
    {
        (int reportId, _) = await ReportWithPrescription();

        (Stream summary, string summaryExtension, string summaryName) = await backend.Reports.DownloadReportPart(reportId, PrescriptionReportPart.Summary);
        (Stream prescriptions, _, _) = await backend.Reports.DownloadReportPart(reportId, PrescriptionReportPart.Prescriptions);
        (Stream sheet, string sheetExtension, string sheetName) = await backend.Reports.DownloadReportExcel(reportId);

        // The summary counts both products that ReportWithPrescription attached.
        Assert.Contains("Products: 2", await Text(summary));
        Assert.Equal((".txt", $"report-{reportId}-Summary.txt"), (summaryExtension, summaryName));
        Assert.Contains("(Magistral)", await Text(prescriptions));
        // Splitting on '\n' with RemoveEmptyEntries ignores a trailing newline; the sheet for one
        // prescription with two products must have three non-empty lines.
        Assert.Equal(3, (await Text(sheet)).Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.Equal((".csv", $"report-{reportId}.csv"), (sheetExtension, sheetName));
        // An unknown id gives the default tuple: a null stream and null strings.
        Assert.Equal(default, await backend.Reports.DownloadReportExcel(-1));
    }

    [Fact]
    public async Task NeakAnswersMoveTheReportState()
    {
        int reportId = await backend.CreateReport();
        int otherId = await backend.CreateReport();

        // Each state is kept in a local as the calls run, and the asserts come at the end: submit
        // gives Submitted, update gives Processed, change returns it to Submitted, and acknowledge
        // gives Acknowledged.
        SubmittedReport submitted = await backend.Neak.SubmitReport(reportId, new SubmitReportToNeak { NeakLoginToken = "token" });
        Assert.True(await backend.Neak.ValidateReport(reportId, new ValidateSubmittedReport { NeakLoginToken = "token" }));
        Assert.True(await backend.Neak.UpdateReport(reportId, "token"));
        FinanceReportSubMissionState updated = await State(reportId);
        SubmittedReport changed = await backend.Neak.ChangeReport(reportId, "token");
        // The second report is only changed, not submitted, and UpdateAllReport must still move it
        // to Processed.
        await backend.Neak.ChangeReport(otherId, "token");
        Assert.True(await backend.Neak.UpdateAllReport("token"));
        FinanceReportSubMissionState updatedAll = await State(otherId);
        Assert.True(await backend.Neak.AknowledgeReport(reportId, "token"));

        Assert.Equal(FinanceReportSubMissionState.Submitted, submitted.State);
        Assert.Equal(FinanceReportSubMissionState.Processed, updated);
        Assert.Equal(FinanceReportSubMissionState.Submitted, changed.State);
        Assert.Equal(FinanceReportSubMissionState.Processed, updatedAll);
        Assert.Equal(FinanceReportSubMissionState.Acknowledged, await State(reportId));
    }

    [Fact]
    public async Task BlankNeakLoginTokenIsRefused()
    {
        int reportId = await backend.CreateReport();
        Callbacks callbacks = new();

        // An empty token and a whitespace-only token are both refused: submit returns null and
        // update-all returns false, each running the logic-error handler once.
        Assert.Null(await backend.Neak.SubmitReport(reportId, new SubmitReportToNeak { NeakLoginToken = "" }, onLogicError: callbacks.Handler("logic")));
        Assert.False(await backend.Neak.UpdateAllReport(" ", onLogicError: callbacks.Handler("logic")));

        Assert.Equal(new[] { "logic", "logic" }, callbacks.Ran);
        // The refused submission must leave the report in Draft.
        Assert.Equal(FinanceReportSubMissionState.Draft, await State(reportId));
    }

    [Fact]
    public async Task NeakAttachmentIsDownloaded()
    {
        int reportId = await backend.CreateReport();

        (Stream stream, string extension, string fileName) = await backend.Neak.DownloadReportAttachment(reportId, "token");

        Assert.Contains($"NEAK attachment of report {reportId}", await Text(stream));
        Assert.Equal((".txt", $"neak-{reportId}.txt"), (extension, fileName));
        // An empty token gives the default tuple instead of an attachment.
        Assert.Equal(default, await backend.Neak.DownloadReportAttachment(reportId, ""));
    }
}
