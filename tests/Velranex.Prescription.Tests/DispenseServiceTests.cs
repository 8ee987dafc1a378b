/*
 * Exercises the dispense service and the prescription date queries against the shared back end.
 * Each test makes its own prescriptions through Backend, calls the service and checks the outcome
 * by reading the prescription again by its dispense date. Failures are observed through Callbacks
 * handlers passed as the service's optional callbacks, and through false or null return values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Velranex.Prescription.Models.Mdp;
using Xunit;

namespace Velranex.Prescription.Tests;

[Collection("backend")]
public class DispenseServiceTests
{
    /// <summary>
    /// A fixed instant in UTC, so lookups by exact dispense date match what was stored.
    /// </summary>
    private static readonly DateTimeOffset Today = new(2026, 12, 1, 9, 0, 0, TimeSpan.Zero);
    private readonly Backend backend;

    public DispenseServiceTests(Backend backend)
    {
        this.backend = backend;
    }

    [Fact]
    public async Task DispenseIsCreatedDetailedAndEdited()
    {
        MdPrescription prescription = await backend.CreatePrescription();
        int id = prescription.EntryId;
        // Mapping from the prescribed products links each dispensed product to its prescription
        // product, which the check further down relies on.
        List<DispenseProduct> products = backend.Mapper.Map<List<DispenseProduct>>(prescription.PrescriptionProducts);
        // The patch below moves the dispense date to this value, so the read-back must search by
        // edited and not by Today.
        DateTimeOffset edited = Today.AddHours(2);

        Assert.True(await backend.Dispenses.CreateDispense(id, new Dispense { DispenseDate = Today, Products = products }));
        Assert.True(await backend.Dispenses.CreateDispenseDetails(id, new DispenseDetails { Patient = new Patient { EntryId = 500, PatientIdentifierValue = "444" } }));
        // The patch key is a member path; its value replaces the dispense date.
        Assert.True(await backend.Dispenses.EditDispense(id, new Dictionary<string, object> { ["DispenseDate"] = edited }));

        MdPrescription dispensed = await backend.Dispensed(id, edited);
        Assert.Equal("444", dispensed.DispenseData.Patient.PatientIdentifierValue);
        // Cast to int? because PrescriptionProductEntryId is compared as a nullable id. The two
        // lists must match in both values and order.
        Assert.Equal(prescription.PrescriptionProducts.ConvertAll(product => (int?)product.EntryId),
            dispensed.DispensedProducts.ConvertAll(product => product.PrescriptionProductEntryId));
        // Title 10 comes from the first product's PrescriptionTitle through the mapping.
        Assert.Equal(10, dispensed.DispensedProducts[0].DispenseTitle.Id);
    }

    [Fact]
    public async Task DispensedProductsAreAddedEditedAndDeleted()
    {
        MdPrescription prescription = await backend.CreateDispensed(Today);
        int id = prescription.EntryId;

        Assert.True(await backend.Dispenses.AddDispenseProducts(id, new List<DispenseProduct> { new() { Ttt = Backend.Code(105), SubsidizationCategory = Backend.Code(1) } }));
        // Changes the first product's Ttt to 106 through the path ttt/id, leaving its other
        // members unchanged.
        Assert.True(await backend.Dispenses.EditDispenseProducts(id, new() { (prescription.DispensedProducts[0].EntryId, new Dictionary<string, object> { ["ttt/id"] = 106 }) }));
        Assert.True(await backend.Dispenses.DeleteDispenseProducts(id, new List<int> { prescription.DispensedProducts[1].EntryId }));

        MdPrescription dispensed = await backend.Dispensed(id, Today);
        // Expected order: the edited first product stays first, the second one is deleted, and the
        // added product (105) follows.
        Assert.Equal(new[] { 106, 105 }, dispensed.DispensedProducts.ConvertAll(product => product.Ttt.Id));
        Assert.Equal(1, dispensed.DispensedProducts[1].SubsidizationCategory.Id);
    }

    [Fact]
    public async Task ReviewIsAddedAndDeletedThenDispenseIsDeleted()
    {
        int id = (await backend.CreateDispensed(Today)).EntryId;

        Assert.True(await backend.Dispenses.DispenseReview(id, "Reviewed by pharmacist"));
        Assert.Equal("Reviewed by pharmacist", (await backend.Dispensed(id, Today)).DispenseData.ReviewDescription);
        Assert.True(await backend.Dispenses.DeleteDispenseReview(id));
        Assert.Null((await backend.Dispensed(id, Today)).DispenseData.ReviewDescription);
        Assert.True(await backend.Dispenses.DeleteDispense(id));
        // Once the dispense is deleted, the lookup by dispense date no longer finds the
        // prescription, so Dispensed gives null.
        Assert.Null(await backend.Dispensed(id, Today));
    }

    [Fact]
    public async Task PrescriptionsDispensedBetweenTwoDatesAreListedAndCounted()
    {
        // This date is far from the dates used by the other tests, so only this test's dispenses
        // fall in the window. Days 1 and 20 lie inside the 30-day window; day 40 lies outside it.
        DateTimeOffset start = new(1990, 1, 1, 0, 0, 0, TimeSpan.Zero);
        MdPrescription first = await backend.CreateDispensed(start.AddDays(1));
        MdPrescription second = await backend.CreateDispensed(start.AddDays(20));
        await backend.CreateDispensed(start.AddDays(40));

        List<MdPrescription> listed = await backend.Prescriptions.GetPrescriptionDispenseTime(start, start.AddDays(30));

        // Expects the two matches in the order they were created.
        Assert.Equal(new[] { first.EntryId, second.EntryId }, listed.ConvertAll(item => item.EntryId));
        Assert.Equal(2, await backend.Prescriptions.GetPrescriptionDispenseTimeCount(start, start.AddDays(30)));
    }

    [Fact]
    public async Task ReceiptsListDispensedProductsWithFileName()
    {
        MdPrescription first = await backend.CreateDispensed(Today);
        MdPrescription second = await backend.CreateDispensed(Today);
        Callbacks single = new();
        Callbacks several = new();

        // One overload takes a single id and the other a list. Both return a Stream, and the
        // onSuccess handler receives the result carrying the file name and content type.
        string one = await new StreamReader(await backend.Dispenses.GetDispenseReceipt(first.EntryId, onSuccess: single.Handler("success"))).ReadToEndAsync();
        string both = await new StreamReader(await backend.Dispenses.GetDispenseReceipt(new List<int> { first.EntryId, second.EntryId }, onSuccess: several.Handler("success"))).ReadToEndAsync();

        // Ttt 102 belongs to the second product of each prescription.
        Assert.Contains($"product {first.DispensedProducts[1].EntryId}: device 102", one);
        Assert.DoesNotContain($"product {second.DispensedProducts[0].EntryId}:", one);
        Assert.Contains($"product {second.DispensedProducts[0].EntryId}: device 101", both);
        Assert.Equal($"receipt-{first.EntryId}.txt", single.Last.ContentFileName);
        Assert.Equal("text/plain", several.Last.ContentType);
        // An id with no prescription gives null instead of a stream.
        Assert.Null(await backend.Dispenses.GetDispenseReceipt(-1));
    }

    [Fact]
    public async Task SubsidizationsOfProductComeFromSettings()
    {
        List<Subsidization> subsidizations = await backend.Dispenses.GetDispenseSubsidization(101);

        // Ttt 101 has two categories, in this order; an unknown code gives an empty list rather
        // than null.
        Assert.Equal(new[] { "EU90", "EU70" }, subsidizations.ConvertAll(item => item.SubsidizationCategory.Code));
        Assert.Empty(await backend.Dispenses.GetDispenseSubsidization(999));
    }

    [Fact]
    public async Task DispenseChangesAreRefusedWithLogicError()
    {
        MdPrescription prescription = await backend.CreatePrescription();
        Callbacks callbacks = new();

        // Fails because no dispense exists yet for the prescription.
        Assert.False(await backend.Dispenses.CreateDispenseDetails(prescription.EntryId, new DispenseDetails(), onLogicError: callbacks.Handler("no dispense")));
        await backend.Prescriptions.SetPrescriptionClose(prescription.EntryId);
        // Refused because the prescription was closed just before. Both failures reach
        // onLogicError, in the order recorded in Ran.
        Assert.False(await backend.Dispenses.CreateDispense(prescription.EntryId, new Dispense { DispenseDate = Today }, onLogicError: callbacks.Handler("closed")));

        Assert.Equal(new[] { "no dispense", "closed" }, callbacks.Ran);
    }
}
