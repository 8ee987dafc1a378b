/*
 * Tests the prescription service: list, header and count queries with a NeakId filter, lookup by
 * barcode, the edit, remark, close, open and delete lifecycle, product add, edit and delete, and
 * the neutral results and callbacks of failed calls. The tests filter on the NeakId of a
 * prescription they just created, which keeps their results apart from others in the shared
 * backend. The failure test builds a second PrescriptionService on backend.Unreachable() to get
 * errors that happen before any answer arrives.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Velranex.Core.Dtos.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Implementations.Services;
using Velranex.Prescription.Models.Mdp;
using Xunit;

namespace Velranex.Prescription.Tests;

[Collection("backend")]
public class PrescriptionServiceTests
{
    private readonly Backend backend;

    public PrescriptionServiceTests(Backend backend)
    {
        this.backend = backend;
    }

    /// <summary>
    /// A new QueryObject is built on every call, because a query object keeps the filters added to
    /// it.
    /// </summary>
    private static QueryObject ByNeakId(string neakId)
    {
        QueryObject query = new();
        query.AddFilter("NeakId", neakId);
        return query;
    }

    [Fact]
    public async Task CreatedPrescriptionIsListedCountedAndFiltered()
    {
        MdPrescription created = await backend.CreatePrescription();
        await backend.CreatePrescription();
        string neakId = created.PrescriptionData.NeakId;

        List<MdPrescriptionList> listed = await backend.Prescriptions.GetPrescription(ByNeakId(neakId));
        List<MdPrescriptionList> headers = await backend.Prescriptions.GetPrescriptionHeader(ByNeakId(neakId));

        MdPrescriptionList entry = Assert.Single(listed);
        Assert.Equal(created.EntryId, entry.EntryId);
        Assert.Equal("111222333", entry.Patient.PatientIdentifierValue);
        Assert.Equal(new[] { 101, 102 }, entry.Products.ConvertAll(product => product.Ttt.Id));
        Assert.Equal(20, entry.Products[1].Iso.Id);
        // The header query for the same prescription returns it without products.
        Assert.Empty(Assert.Single(headers).Products);
        Assert.Equal(1, await backend.Prescriptions.GetPrescriptionCount(ByNeakId(neakId)));
        // Other tests add prescriptions too, so the unfiltered count is only checked as at least
        // the two made here.
        Assert.True(await backend.Prescriptions.GetPrescriptionCount() >= 2);
        Assert.Contains((await backend.Prescriptions.GetPrescription()), item => item.NeakId == neakId);
    }

    [Fact]
    public async Task PrescriptionIsFoundByExtraBarcode()
    {
        MdPrescription created = await backend.CreatePrescription();

        // The NeakId serves as the barcode; an unknown barcode gives null.
        MdpBarcode found = await backend.Prescriptions.GetPrescriptionDataByBarcode(created.PrescriptionData.NeakId);

        Assert.Equal("S1234", found.PrescriptionData.PrescribingDoctor.StampNumber);
        Assert.Equal(1, found.PrescriptionData.PrescriptionType.Id);
        Assert.Null(await backend.Prescriptions.GetPrescriptionDataByBarcode("unknown-barcode"));
    }

    [Fact]
    public async Task PrescriptionIsEditedRemarkedClosedOpenedAndDeleted()
    {
        DateTimeOffset dispenseDate = new(1991, 3, 4, 10, 0, 0, TimeSpan.Zero);
        MdPrescription prescription = await backend.CreateDispensed(dispenseDate);
        int id = prescription.EntryId;
        // The "N" format gives 32 hex digits with no hyphens, a fresh NeakId that no other record
        // holds.
        string newNeakId = Guid.NewGuid().ToString("N");
        Callbacks callbacks = new();

        // The patch takes a lower-case "neakId" key and a nested "Patient/PatientIdentifierValue"
        // path, and both are read back after the reread.
        Assert.True(await backend.Prescriptions.EditPrescription(id, new PatchData { ["neakId"] = newNeakId, ["Patient/PatientIdentifierValue"] = "999" }));
        Assert.True(await backend.Prescriptions.SetPrescriptionRemark(id, "Checked"));
        Assert.True(await backend.Prescriptions.SetPrescriptionClose(id));
        // A closed prescription refuses edits with a logic error; it is reopened before being
        // reread.
        Assert.False(await backend.Prescriptions.EditPrescription(id, new PatchData { ["NeakId"] = "x" }, onLogicError: callbacks.Handler("logic")));
        Assert.True(await backend.Prescriptions.SetPrescriptionOpen(id));
        MdPrescription edited = await backend.Dispensed(id, dispenseDate);

        Assert.Equal(new[] { "logic" }, callbacks.Ran);
        Assert.Equal(newNeakId, edited.PrescriptionData.NeakId);
        Assert.Equal("999", edited.PrescriptionData.Patient.PatientIdentifierValue);
        Assert.Equal("Checked", edited.Remark);
        Assert.True(await backend.Prescriptions.DeletePrescription(id));
        // After deletion, the filter on the new NeakId counts zero.
        Assert.Equal(0, await backend.Prescriptions.GetPrescriptionCount(ByNeakId(newNeakId)));
    }

    [Fact]
    public async Task PrescriptionProductsAreAddedEditedAndDeleted()
    {
        MdPrescription prescription = await backend.CreatePrescription();
        int id = prescription.EntryId;
        int firstProduct = prescription.PrescriptionProducts[0].EntryId;

        // Product 103 is added, the first product changes to 104, and the second (102) is deleted,
        // which leaves the TTT order [104, 103].
        Assert.True(await backend.Prescriptions.AddPrescriptionProducts(id, new List<PrescriptionProduct> { new() { Ttt = Backend.Code(103) } }));
        Assert.True(await backend.Prescriptions.EditPrescriptionProducts(id, new() { (firstProduct, new Dictionary<string, object> { ["Ttt/Id"] = 104 }) }));
        Assert.True(await backend.Prescriptions.DeletePrescriptionProducts(id, new List<int> { prescription.PrescriptionProducts[1].EntryId }));

        MdPrescriptionList listed = Assert.Single(await backend.Prescriptions.GetPrescription(ByNeakId(prescription.PrescriptionData.NeakId)));
        Assert.Equal(new[] { 104, 103 }, listed.Products.ConvertAll(product => product.Ttt.Id));
    }

    [Fact]
    public async Task FailedCallsReturnNeutralValuesAndRunTheMatchingCallback()
    {
        PrescriptionService offline = new(backend.Unreachable(), backend.Errors, backend.Mapper);
        Callbacks unreachable = new();
        Callbacks rejected = new();

        // The unreachable service gives an empty list, zero and null, and each call runs the
        // unspecified-error handler with a non-empty message.
        Assert.Empty(await offline.GetPrescription(onUnspecifiedError: unreachable.Handler("unspecified")));
        Assert.Equal(0, await offline.GetPrescriptionCount(onUnspecifiedError: unreachable.Handler("unspecified")));
        Assert.Null(await offline.GetPrescriptionDataByBarcode("1", onUnspecifiedError: unreachable.Handler("unspecified")));
        // Id -1 is rejected as a logic error.
        Assert.False(await backend.Prescriptions.SetPrescriptionClose(-1, onLogicError: rejected.Handler("logic")));
        // An unknown patch member must run only the syntax-error handler, never the success
        // handler.
        Assert.False(await backend.Prescriptions.EditPrescription((await backend.CreatePrescription()).EntryId,
            new PatchData { ["NoSuchMember"] = 1 }, onSuccess: rejected.Handler("success"), onSyntaxError: rejected.Handler("syntax")));

        Assert.Equal(new[] { "unspecified", "unspecified", "unspecified" }, unreachable.Ran);
        Assert.False(string.IsNullOrEmpty(unreachable.Last.Message));
        Assert.Equal(new[] { "logic", "syntax" }, rejected.Ran);
    }
}
