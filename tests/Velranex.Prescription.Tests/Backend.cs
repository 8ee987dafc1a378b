/*
 * Hosts the back end inside the test process through WebApplicationFactory<Program> and wires one
 * API client, one error service and one mapper into five services. It also offers helpers that
 * build test data in stages: created, then dispensed, then financed, plus draft reports.
 * BackendCollection shares one instance among every test class in the "backend" collection, so
 * data from all tests builds up in one back end. For that reason the helpers make each item unique
 * (a fresh NeakId, a report start date of its own) and look it up again by EntryId.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Mvc.Testing;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Services;
using Velranex.Prescription.Implementations.Helper;
using Velranex.Prescription.Implementations.Services;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Models.MdpFinanceReport;
using Xunit;

namespace Velranex.Prescription.Tests;

/// <summary>
/// The back end stand-in in the test process, and the library's services wired to it.
/// </summary>
public class Backend : IDisposable
{
    /// <summary>
    /// Created together with the fixture and disposed in Dispose, so the hosted back end lives as
    /// long as the collection.
    /// </summary>
    private readonly WebApplicationFactory<Program> factory = new();

    public Backend()
    {
        // Mapper and Errors are auto-property initializers, so they are already set when this body
        // runs. Client must be assigned before the services below, because each service receives
        // it. CreateClient gives an HttpClient whose base address points at the in-process server.
        Client = new AuthenticatedApiClientServiceV2(factory.CreateClient(), Mapper);
        Prescriptions = new PrescriptionService(Client, Errors, Mapper);
        Dispenses = new DispenseService(Client, Errors, Mapper);
        Finances = new FinanceService(Client, Errors, Mapper);
        Reports = new FinanceReportService(Client, Errors, Mapper);
        Neak = new FinanceReportNeakService(Client, Errors, Mapper);
    }

    /// <summary>
    /// The services, CreateDispensed and CreateFinanced all use this mapping profile, e.g.
    /// PrescriptionProduct to DispenseProduct, and PrescriptionData then DispenseData to
    /// FinanceData.
    /// </summary>
    public IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.AddProfile<PrescriptionMapperDefinitions>()).CreateMapper();
    public IErrorService Errors { get; } = new ErrorService();
    public IAuthenticatedApiClientServiceV2 Client { get; }
    public PrescriptionService Prescriptions { get; }
    public DispenseService Dispenses { get; }
    public FinanceService Finances { get; }
    public FinanceReportService Reports { get; }
    public FinanceReportNeakService Neak { get; }

    /// <summary>A client whose back end cannot be reached.</summary>
    public IAuthenticatedApiClientServiceV2 Unreachable()
    {
        // Nothing in the test process answers at this address, so sends are meant to fail to
        // connect. AuthenticatedApiClientServiceV2 catches the resulting HttpRequestException and
        // returns an UnspecifiedError result instead of throwing.
        return new AuthenticatedApiClientServiceV2(new HttpClient { BaseAddress = new Uri("http://127.0.0.1:9/") }, Mapper);
    }

    /// <summary>
    /// Only Id is set; every other member of the pair keeps its default.
    /// </summary>
    public static CodeNamePair Code(int id)
    {
        return new CodeNamePair { Id = id };
    }

    public Task<MdPrescription> CreatePrescription(string neakId = null)
    {
        // A null neakId becomes a new GUID in "N" form (32 hex digits, no hyphens), so repeated
        // calls never share a NeakId. The tests rely on these fixed values: patient 500, stamp
        // S1234, and two products with titles 10 and 11 and Ttt 101 and 102, in that order.
        return Prescriptions.CreatePrescription(
            new PrescriptionData
            {
                NeakId = neakId ?? Guid.NewGuid().ToString("N"),
                Patient = new Patient { EntryId = 500, PatientIdentifierValue = "111222333", BirthDate = new DateTime(1950, 1, 2), Gender = Code(1) },
                PrescribingDoctor = new Doctor { StampNumber = "S1234", OrganizationUnitNnkId = "NNK1" },
                PrescriptionType = Code(1),
                ProductType = Code(2),
                Bno = Code(3)
            },
            new List<PrescriptionProduct>
            {
                new() { PrescriptionTitle = Code(10), Ttt = Code(101) },
                new() { PrescriptionTitle = Code(11), Iso = Code(20), Ttt = Code(102) }
            });
    }

    /// <summary>Creates a prescription and dispenses both of its products, started from the prescribed ones.</summary>
    public async Task<MdPrescription> CreateDispensed(DateTimeOffset dispenseDate)
    {
        MdPrescription prescription = await CreatePrescription();
        // The dispense products are mapped from the prescribed ones, so each product keeps a link
        // to its prescription product and takes its title.
        await Dispenses.CreateDispense(prescription.EntryId, new Dispense
        {
            DispenseDate = dispenseDate,
            Products = Mapper.Map<List<DispenseProduct>>(prescription.PrescriptionProducts)
        });
        // The prescription is read again rather than returned, so that DispensedProducts and
        // DispenseData carry what the back end stored.
        return await Dispensed(prescription.EntryId, dispenseDate);
    }

    /// <summary>The prescription as it stands, found through its dispense date.</summary>
    public async Task<MdPrescription> Dispensed(int entryId, DateTimeOffset dispenseDate)
    {
        // Uses a window that starts and ends at the same instant. Other prescriptions dispensed at
        // that instant also come back, so Find picks this one by id. When none matches, Find gives
        // null, and tests use that to check deletion.
        List<MdPrescription> found = await Prescriptions.GetPrescriptionDispenseTime(dispenseDate, dispenseDate);
        return found.Find(item => item.EntryId == entryId);
    }

    /// <summary>
    /// Dispenses a prescription and records its finance data, filled from the prescription and the
    /// dispense with its patient; the second product lacks its NEAK legal type unless complete.
    /// </summary>
    public async Task<MdPrescription> CreateFinanced(DateTimeOffset dispenseDate, bool complete = true)
    {
        MdPrescription dispensed = await CreateDispensed(dispenseDate);
        // Dispense details must exist before finance is recorded. They copy the patient from the
        // prescription.
        await Dispenses.CreateDispenseDetails(dispensed.EntryId, new DispenseDetails { Patient = dispensed.PrescriptionData.Patient });
        MdPrescription prescription = await Dispensed(dispensed.EntryId, dispenseDate);
        // The second Map overlays DispenseData onto the FinanceData already filled from
        // PrescriptionData, instead of creating a new object.
        FinanceData finance = Mapper.Map<FinanceData>(prescription.PrescriptionData);
        Mapper.Map(prescription.DispenseData, finance);
        List<DispenseProduct> products = prescription.DispensedProducts;
        // The tuple assignment gives every product financial code 31 and legal type 41.
        products.ForEach(product => (product.NeakFinancialCode, product.NeakLegalType) = (Code(31), Code(41)));
        // Index 1 assumes at least two products, which CreatePrescription always makes. With
        // complete false, the second product's legal type becomes null.
        products[1].NeakLegalType = complete ? Code(42) : null;
        await Finances.CreateFinance(prescription.EntryId, finance, products);
        return await Dispensed(prescription.EntryId, dispenseDate);
    }

    /// <summary>
    /// Static, so the count is shared by all instances. Interlocked makes each increment atomic
    /// when tests run in parallel.
    /// </summary>
    private static int reportNumber;

    /// <summary>Creates a draft report with a start date of its own and answers its id.</summary>
    public async Task<int> CreateReport()
    {
        // Example: the first call raises reportNumber to 1, giving a start one day after the base
        // date and an end 30 days later. Because each start date is distinct, Find matches only
        // this report; with no match, Find gives null and .EntryId throws.
        DateTime start = new DateTime(1970, 1, 1).AddDays(Interlocked.Increment(ref reportNumber));
        await Reports.CreateReport(new GeneratePrescriptionReport { StartDate = start, EndDate = start.AddDays(30) });
        return (await Reports.GetReport()).Find(report => report.StartDate == start).EntryId;
    }

    public void Dispose()
    {
        // xUnit calls this after the last test of the collection, which shuts down the hosted back
        // end.
        factory.Dispose();
    }
}

/// <summary>Records which callback ran.</summary>
public class Callbacks
{
    /// <summary>
    /// Names in the order the callbacks ran, so a test can check both which callbacks fired and in
    /// what sequence.
    /// </summary>
    public List<string> Ran { get; } = new();
    /// <summary>
    /// Only the result of the most recent call is kept.
    /// </summary>
    public BackendResult Last { get; private set; }

    public BackendResultDelegate Handler(string name)
    {
        // Completes synchronously; it only records the name and the result passed in.
        return result =>
        {
            Ran.Add(name);
            Last = result;
            return Task.CompletedTask;
        };
    }
}

/// <summary>
/// The name must match the [Collection("backend")] attribute on the test classes for them to
/// receive the shared Backend.
/// </summary>
[CollectionDefinition("backend")]
public class BackendCollection : ICollectionFixture<Backend>
{
}
