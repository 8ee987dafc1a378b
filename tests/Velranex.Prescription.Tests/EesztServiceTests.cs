/*
 * Exercises the EESZT prescription and dispense services against the shared back end. They are
 * built from Backend's client, error service and mapper plus a storage factory of this class.
 * xUnit creates a new test-class instance for each test, so each test starts with empty storage.
 * Registered gives each prescription a random patient id before registering it, so listings by
 * patient hold only that test's prescription. The tests cover validation, listing with paging and
 * the open filter, fetching, import, deletion with a reason, every dispense operation, and how the
 * session-storage token is judged valid and when it is removed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentValidation.Results;
using Velranex.Core.Dtos.General;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Eeszt;
using Velranex.Core.Services;
using Velranex.Core.Shared.General;
using Velranex.Prescription.Implementations.Services;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.Mdp.Eeszt;
using Velranex.Prescription.Shared.Common;
using Xunit;

namespace Velranex.Prescription.Tests;

[Collection("backend")]
public class EesztServiceTests
{
    /// <summary>
    /// Passed as the nickname to every call that should succeed; blank, empty and null nicknames
    /// appear only in the token test.
    /// </summary>
    private const string Nickname = "pharmacy-1";
    /// <summary>
    /// Nine o'clock today in local time. This keeps dispenses inside the yesterday-to-tomorrow
    /// window that List queries.
    /// </summary>
    private static readonly DateTimeOffset Today = new(DateTime.Today.AddHours(9));
    private readonly Backend backend;
    private readonly StorageServiceFactory storage = new();
    private readonly EesztPrescriptionService prescriptions;
    private readonly EesztDispenseService dispenses;

    public EesztServiceTests(Backend backend)
    {
        this.backend = backend;
        prescriptions = new EesztPrescriptionService(backend.Client, backend.Errors, backend.Mapper, storage);
        dispenses = new EesztDispenseService(backend.Client, backend.Errors, backend.Mapper, storage);
    }

    /// <summary>A prescription of a patient of its own, registered in the registry.</summary>
    private async Task<(MdPrescription Prescription, int PatientId, string EesztId)> Registered(bool dispensed)
    {
        MdPrescription prescription = dispensed ? await backend.CreateDispensed(Today) : await backend.CreatePrescription();
        // A random id from 10000 upward makes it unlikely that another test's prescription lists
        // under the same patient.
        int patientId = Random.Shared.Next(10000, int.MaxValue);
        // Sets the patient id through a member path before registration, so the registry copy
        // carries it.
        await backend.Prescriptions.EditPrescription(prescription.EntryId, new PatchData { ["Patient/EntryId"] = patientId });
        // The status returned by registration supplies the registry id the tests use afterwards.
        GetEesztStatus status = await prescriptions.EesztPrescriptionAdd(prescription.EntryId, Nickname);
        return (prescription, patientId, status.EesztId);
    }

    private Task<List<EesztPrescriptionHeader>> List(int patientId, bool? onlyOpen = null, int? pageNumber = null)
    {
        // The window runs from yesterday to tomorrow; null paging and open filter are passed on
        // unchanged.
        return prescriptions.EesztPrescriptionList(patientId, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), Nickname, pageNumber, onlyOpen);
    }

    [Fact]
    public async Task ValidationNamesWhatIsMissing()
    {
        MdPrescription complete = await backend.CreatePrescription();
        MdPrescription withoutIdentifier = await backend.CreatePrescription();
        // Setting the identifier to null should give exactly one validation error, on
        // PatientIdentifierValue.
        await backend.Prescriptions.EditPrescription(withoutIdentifier.EntryId, new PatchData { ["Patient/PatientIdentifierValue"] = null });

        ValidationResult valid = await prescriptions.EesztValidate(complete.EntryId, Nickname, Operation.PrescriptionAdd);
        ValidationResult invalid = await prescriptions.EesztValidate(withoutIdentifier.EntryId, Nickname, Operation.PrescriptionAdd);
        // Checking for a dispense operation on a prescription that was never dispensed gives a
        // single error on DispenseData.
        ValidationResult notDispensed = await prescriptions.EesztValidate(complete.EntryId, Nickname, Operation.DispenseAdd);

        Assert.True(valid.IsValid);
        // Assert.Single also fails if the validation reports more than one error.
        Assert.Equal("PatientIdentifierValue", Assert.Single(invalid.Errors).PropertyName);
        Assert.Equal("DispenseData", Assert.Single(notDispensed.Errors).PropertyName);
    }

    [Fact]
    public async Task RegisteredPrescriptionIsListedAndFetched()
    {
        (MdPrescription prescription, int patientId, string eesztId) = await Registered(false);

        EesztPrescriptionHeader header = Assert.Single(await List(patientId, onlyOpen: true, pageNumber: 1));
        EesztPrescription fetched = await prescriptions.EesztGetPrescription(eesztId, Nickname);

        Assert.Equal(eesztId, header.EesztId);
        Assert.True(header.IsOpen);
        // The single prescription fills page 1, so page 2 is empty.
        Assert.Empty(await List(patientId, pageNumber: 2));
        Assert.Equal("S1234", fetched.PrescribingDoctor.StampNumber);
        Assert.Equal(patientId, fetched.Patient.EntryId);
        // Looking the prescription up by its NeakId shows that registration stored the registry id
        // in the local data.
        Assert.Equal(eesztId, (await backend.Prescriptions.GetPrescriptionDataByBarcode(prescription.PrescriptionData.NeakId)).PrescriptionData.EesztId);
    }

    [Fact]
    public async Task RegistryPrescriptionAndDispenseAreImported()
    {
        (MdPrescription prescription, _, string eesztId) = await Registered(true);
        await dispenses.EesztDispenseAdd(prescription.EntryId, Nickname);
        // The dispense is in the registry but no longer local, so the import steps below must
        // restore it.
        await backend.Dispenses.DeleteDispense(prescription.EntryId);

        MdPrescription imported = await prescriptions.EesztPrescriptionImport(eesztId, Nickname);
        GetEesztStatus status = await prescriptions.EesztPrescriptionImportDispense(eesztId, Nickname);

        // Import creates a new local prescription with the same NeakId and products but without
        // dispense data.
        Assert.NotEqual(prescription.EntryId, imported.EntryId);
        Assert.Equal(prescription.PrescriptionData.NeakId, imported.PrescriptionData.NeakId);
        Assert.Equal(new[] { 101, 102 }, imported.PrescriptionProducts.ConvertAll(product => product.Ttt.Id));
        Assert.Null(imported.DispenseData);
        Assert.Equal(eesztId, status.EesztId);
        // After the dispense import, the original prescription is found again by its dispense date
        // with both products.
        Assert.Equal(2, (await backend.Dispensed(prescription.EntryId, Today)).DispensedProducts.Count);
    }

    [Fact]
    public async Task RegistryPrescriptionIsDeletedWithReason()
    {
        (MdPrescription prescription, _, string eesztId) = await Registered(false);
        Callbacks callbacks = new();

        GetEesztStatus status = await prescriptions.EesztPrescriptionDelete(prescription.EntryId, Nickname, "Wrong patient");

        // The single message carries the reason given for deletion.
        Assert.Contains("Wrong patient", Assert.Single(status.Messages).Message);
        // After deletion, fetching from the registry gives null and reports through onLogicError.
        Assert.Null(await prescriptions.EesztGetPrescription(eesztId, Nickname, onLogicError: callbacks.Handler("logic")));
        Assert.Equal(new[] { "logic" }, callbacks.Ran);
    }

    [Fact]
    public async Task DispenseIsSentToTheRegistry()
    {
        (MdPrescription prescription, int patientId, string eesztId) = await Registered(true);
        int id = prescription.EntryId;

        GetEesztStatus added = await dispenses.EesztDispenseAdd(id, Nickname);
        // Read between add and delete: the prescription should no longer be open once the dispense
        // is added, and open again once it is deleted.
        bool openAfterAdd = Assert.Single(await List(patientId)).IsOpen;
        GetEesztStatus details = await dispenses.EesztDispenseDetails(id, Nickname);
        GetEesztStatus updated = await dispenses.EesztDispenseUpdate(id, Nickname);
        GetEesztStatus reviewed = await dispenses.EesztDispenseReview(id, Nickname);
        GetEesztStatus deleted = await dispenses.EesztDispenseDelete(id, Nickname, "Returned");

        Assert.False(openAfterAdd);
        Assert.True(Assert.Single(await List(patientId)).IsOpen);
        // All five operations report the same registry id.
        Assert.All(new[] { added, details, updated, reviewed, deleted }, status => Assert.Equal(eesztId, status.EesztId));
        Assert.Equal("Dispense add done.", added.Messages[0].Message);
        Assert.Contains("Returned", deleted.Messages[0].Message);
    }

    [Fact]
    public async Task TokenIsValidOnlyWhileUnexpiredInSessionStorage()
    {
        IStorageService session = storage.GetStorageService(StorageType.SessionStorage);

        // The token is read from session storage under "eeszt_token". The in-memory store gives
        // default for a missing key or a value of another type, so with nothing stored the answer
        // is false.
        Assert.False(await prescriptions.EeesztTokenIsValid());
        await session.SetItem("eeszt_token", new EesztUserToken { ValidUntil = DateTime.Now.AddMinutes(-1) });
        Assert.False(await prescriptions.EeesztTokenIsValid());
        // A token in local storage (the default of GetStorageService) does not count.
        await storage.GetStorageService().SetItem("eeszt_token", new EesztUserToken { ValidUntil = DateTime.Now.AddHours(1) });
        Assert.False(await prescriptions.EeesztTokenIsValid());
        await session.SetItem("eeszt_token", new EesztUserToken { ValidUntil = DateTime.Now.AddHours(1) });
        Assert.True(await prescriptions.EeesztTokenIsValid());
    }

    [Fact]
    public async Task UnauthorizedAnswersDropTheTokenOtherFailuresKeepIt()
    {
        int id = (await Registered(true)).Prescription.EntryId;
        IStorageService session = storage.GetStorageService(StorageType.SessionStorage);
        Callbacks callbacks = new();

        // Stores a fresh token valid for one hour, runs the call, and reports whether the token is
        // still valid afterwards.
        async Task<bool> KeptAfter(Func<Task> call)
        {
            await session.SetItem("eeszt_token", new EesztUserToken { ValidUntil = DateTime.Now.AddHours(1) });
            await call();
            return await prescriptions.EeesztTokenIsValid();
        }

        // ErrorService sends every result type other than Success, LogicError and SyntaxError to
        // onUnspecifiedError, so both failing calls here land in that callback. A blank, empty or
        // null nickname removes the token.
        Assert.False(await KeptAfter(() => prescriptions.EesztPrescriptionList(1, DateTime.Today, DateTime.Today, " ", onUnspecifiedError: callbacks.Handler("invalid token"))));
        Assert.False(await KeptAfter(() => dispenses.EesztDispenseAdd(id, "", onUnspecifiedError: callbacks.Handler("unauthorized"))));
        // No callback is passed, so nothing is added to Ran.
        Assert.False(await KeptAfter(() => dispenses.EesztDispenseDelete(id, null, "x")));
        // An id of -1 fails with a logic error but keeps the token, as does the review of id -1
        // below.
        Assert.True(await KeptAfter(() => prescriptions.EesztPrescriptionAdd(-1, Nickname, onLogicError: callbacks.Handler("logic"))));
        Assert.True(await KeptAfter(() => dispenses.EesztDispenseReview(-1, Nickname)));

        // Only the three calls given callbacks appear, in call order.
        Assert.Equal(new[] { "invalid token", "unauthorized", "logic" }, callbacks.Ran);
    }
}
