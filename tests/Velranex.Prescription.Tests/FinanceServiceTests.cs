/*
 * Tests the finance service: finance data on a dispensed prescription, financed products listed
 * and counted in a date window with an optional reported filter, detection of products that lack
 * NEAK codes, and refusal of finance calls for a prescription that was never dispensed. Each test
 * uses its own year for its dates, so its window holds only the records it created, even though
 * other tests share the backend. The report filter takes three values: null for no filter, true
 * for prescriptions in a report, false for those in none.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Shared.FinanceReport;
using Xunit;

namespace Velranex.Prescription.Tests;

[Collection("backend")]
public class FinanceServiceTests
{
    private readonly Backend backend;

    public FinanceServiceTests(Backend backend)
    {
        this.backend = backend;
    }

    [Fact]
    public async Task FinanceRecordIsCreatedEditedAndDeleted()
    {
        // The same instant is used for creation, for the reread at 215 and as both bounds of the
        // window at 219.
        DateTimeOffset date = new(1992, 5, 6, 8, 0, 0, TimeSpan.Zero);
        MdPrescription prescription = await backend.CreateFinanced(date);
        int id = prescription.EntryId;

        // CreatedFinanced data is expected to carry this stamp number and SSN, with legal types 41
        // and 42 on the two products.
        Assert.Equal("S1234", prescription.FinanceData.DoctorStampNumber);
        Assert.Equal("111222333", prescription.FinanceData.PatientSsn);
        Assert.Equal(new[] { 41, 42 }, prescription.DispensedProducts.ConvertAll(product => product.NeakLegalType.Id));
        // Finance data is patched by member name; only PatientSsn changes.
        Assert.True(await backend.Finances.EditFinance(id, new Dictionary<string, object> { ["PatientSsn"] = "555" }));
        // Product edits are (dispense product entry id, patch) pairs; the
        // "NeakMagistralFeeClass/Id" path sets the id of a nested code, which is read back as 51
        // on product 0.
        Assert.True(await backend.Finances.EditFinananceInfoOnProducts(id, new() { (prescription.DispensedProducts[0].EntryId, new Dictionary<string, object> { ["NeakMagistralFeeClass/Id"] = 51 }) }));

        MdPrescription edited = await backend.Dispensed(id, date);
        Assert.Equal("555", edited.FinanceData.PatientSsn);
        Assert.Equal(51, edited.DispensedProducts[0].NeakMagistralFeeClass.Id);
        Assert.True(await backend.Finances.DeleteFinance(id));
        // After deletion, the window around the one instant holds no financed products.
        Assert.Empty(await backend.Finances.GetFinanceProducts(date, date, null));
    }

    [Fact]
    public async Task FinancedProductsAreListedCountedAndFilteredByReport()
    {
        DateTime start = new(1993, 1, 1);
        MdPrescription reported = await backend.CreateFinanced(start.AddDays(1));
        MdPrescription unreported = await backend.CreateFinanced(start.AddDays(2));
        // This prescription is dated 60 days after start, outside the 30-day window, so it must
        // not be counted.
        await backend.CreateFinanced(start.AddDays(60));
        int reportId = await backend.CreateReport();
        // Only the first product is added to the report, yet the whole prescription counts as
        // reported: the unreported-only list at 240 holds just the other prescription.
        await backend.Reports.ReportAddPrescription(reportId, FinanceReportPrescriptionType.Normal,
            new[] { new FinancedProductIds { PrescriptionEntryId = reported.EntryId, DispenseProductEntryIds = new() { reported.DispensedProducts[0].EntryId } } });

        List<FinancedProducts> all = await backend.Finances.GetFinanceProducts(start, start.AddDays(30), null);
        List<FinancedProductIds> ids = await backend.Finances.GetFinanceProductIds(start, start.AddDays(30), false);

        // With no filter, both in-window prescriptions are returned in the order they were created
        // and dated.
        Assert.Equal(new[] { reported.EntryId, unreported.EntryId }, all.ConvertAll(item => item.PrescriptionEntryId));
        Assert.Equal(31, all[0].Products[1].NeakFinancialCode.Id);
        Assert.Equal(2, await backend.Finances.GetFinanceProductsCount(start, start.AddDays(30), null));
        Assert.Equal(1, await backend.Finances.GetFinanceProductsCount(start, start.AddDays(30), true));
        Assert.Equal(unreported.EntryId, Assert.Single(ids).PrescriptionEntryId);
        // The unreported id list carries every dispensed product id of that prescription.
        Assert.Equal(unreported.DispensedProducts.ConvertAll(product => product.EntryId), ids[0].DispenseProductEntryIds);
    }

    [Fact]
    public async Task ReusedQueryObjectKeepsItsFilters()
    {
        DateTime start = new(1994, 1, 1);
        MdPrescription reported = await backend.CreateFinanced(start.AddDays(1));
        MdPrescription unreported = await backend.CreateFinanced(start.AddDays(2));
        int reportId = await backend.CreateReport();
        // An empty product id list is still enough to mark the prescription as reported.
        await backend.Reports.ReportAddPrescription(reportId, FinanceReportPrescriptionType.Normal,
            new[] { new FinancedProductIds { PrescriptionEntryId = reported.EntryId, DispenseProductEntryIds = new() } });
        QueryObject query = new();

        // The true filter is stored in the query object and stays there, so the next call with
        // null still returns only the reported prescription, while false replaces it.
        int reportedOnly = (await backend.Finances.GetFinanceProducts(start, start.AddDays(30), true, query)).Count;
        List<FinancedProducts> stillFiltered = await backend.Finances.GetFinanceProducts(start, start.AddDays(30), null, query);
        List<FinancedProducts> replaced = await backend.Finances.GetFinanceProducts(start, start.AddDays(30), false, query);

        Assert.Equal(1, reportedOnly);
        Assert.Equal(reported.EntryId, Assert.Single(stillFiltered).PrescriptionEntryId);
        Assert.Equal(unreported.EntryId, Assert.Single(replaced).PrescriptionEntryId);
    }

    [Fact]
    public async Task ProductWithoutNeakCodesMakesPrescriptionInvalid()
    {
        DateTime start = new(1995, 1, 1);
        await backend.CreateFinanced(start.AddDays(1));
        // complete: false leaves the second product without NEAK codes, so only this prescription,
        // and only that product, is listed as invalid, with a reason that mentions the legal type.
        MdPrescription incomplete = await backend.CreateFinanced(start.AddDays(2), complete: false);

        InvalidPrescriptionForFinanceReport invalid = Assert.Single(await backend.Finances.GetInvalidFinanceProducts(start, start.AddDays(30)));

        Assert.Equal(incomplete.EntryId, invalid.PrescriptionEntryId);
        InvalidProductForFinanceReport product = Assert.Single(invalid.Products);
        Assert.Equal(incomplete.DispensedProducts[1].EntryId, product.DispenseProductEntryId);
        Assert.Contains("legal type", product.Reason);
    }

    [Fact]
    public async Task FinanceOfUndispensedPrescriptionIsRefused()
    {
        // The prescription is never dispensed, so creating or editing its finance data must return
        // false and run the logic-error handler each time.
        MdPrescription prescription = await backend.CreatePrescription();
        Callbacks callbacks = new();

        Assert.False(await backend.Finances.CreateFinance(prescription.EntryId, new FinanceData(), new List<DispenseProduct>(), onLogicError: callbacks.Handler("logic")));
        Assert.False(await backend.Finances.EditFinance(prescription.EntryId, new Dictionary<string, object>(), onLogicError: callbacks.Handler("logic")));

        Assert.Equal(new[] { "logic", "logic" }, callbacks.Ran);
    }
}
