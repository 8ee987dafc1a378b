// Example program: creates, dispenses, finances and reports one prescription through the library's
// services, against the back end stand-in (dotnet run --project stubs/MdpBackend --urls http://127.0.0.1:5080).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Services;
using Velranex.Prescription.Implementations.Helper;
using Velranex.Prescription.Implementations.Services;
using Velranex.Prescription.Implementations.Settings;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Models.MdpFinanceReport;
using Velranex.Prescription.Shared.FinanceReport;

// Reads appsettings.json from the executable's folder. The file is not marked optional, so Build
// throws when it is missing.
IConfiguration configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
MdpSettings mdpSettings = configuration.GetSection(MdpSettings.CONFIG_MDP_SECTION_NAME).Get<MdpSettings>() ?? new MdpSettings();
ReportSettings reportSettings = configuration.GetSection(ReportSettings.CONFIG_MDPREPORT_SECTION_NAME).Get<ReportSettings>() ?? new ReportSettings();
Console.WriteLine($"Mdp: EesztReportImportEnabled={mdpSettings.EesztReportImportEnabled}, EesztReportImportAndBookEnabled={mdpSettings.EesztReportImportAndBookEnabled}");
Console.WriteLine($"MdpReport: DecadeNumberPerMonth={reportSettings.DecadeNumberPerMonth}");

ServiceCollection services = new();
// AddAutoMapper scans the assembly that holds PrescriptionMapperDefinitions for profiles. The
// resulting mapper drives the dispense and finance mappings further down.
services.AddAutoMapper(typeof(PrescriptionMapperDefinitions));
// BackendBaseUrl must be set: a missing key yields null and the Uri constructor throws. Because it
// is registered as a singleton, every resolve gets this same HttpClient.
services.AddSingleton(new HttpClient { BaseAddress = new Uri(configuration["BackendBaseUrl"]) });
services.AddSingleton<IAuthenticatedApiClientServiceV2, AuthenticatedApiClientServiceV2>();
services.AddSingleton<IErrorService, ErrorService>();
services.AddSingleton<IStorageServiceFactory, StorageServiceFactory>();
services.AddSingleton<IPrescriptionService, PrescriptionService>();
services.AddSingleton<IDispenseService, DispenseService>();
services.AddSingleton<IEesztPrescriptionService, EesztPrescriptionService>();
services.AddSingleton<IEesztDispenseService, EesztDispenseService>();
services.AddSingleton<IFinanceService, FinanceService>();
services.AddSingleton<IFinanceReportService, FinanceReportService>();
services.AddSingleton<IFinanceReportNeakService, FinanceReportNeakService>();
using ServiceProvider provider = services.BuildServiceProvider();

IMapper mapper = provider.GetRequiredService<IMapper>();
IPrescriptionService prescriptions = provider.GetRequiredService<IPrescriptionService>();
IDispenseService dispenses = provider.GetRequiredService<IDispenseService>();
IFinanceService finances = provider.GetRequiredService<IFinanceService>();
IFinanceReportService reports = provider.GetRequiredService<IFinanceReportService>();

Patient patient = new() { EntryId = 1, PatientIdentifierValue = "111222333", BirthDate = new DateTime(1950, 1, 2) };
// NeakId is built from the clock down to milliseconds (N followed by 17 digits), so each run gets
// its own id and the NeakId filter below finds this prescription. The onUnspecifiedError callback
// only prints the result message.
MdPrescription created = await prescriptions.CreatePrescription(
    new PrescriptionData
    {
        NeakId = $"N{DateTime.Now:yyyyMMddHHmmssfff}",
        Patient = patient,
        PrescribingDoctor = new Doctor { StampNumber = "S1234", OrganizationUnitNnkId = "NNK1" },
        PrescriptionType = new CodeNamePair { Id = 1 },
        ProductType = new CodeNamePair { Id = 2 }
    },
    new List<PrescriptionProduct> { new() { PrescriptionTitle = new CodeNamePair { Id = 10 }, Ttt = new CodeNamePair { Id = 101 } }, new() { Ttt = new CodeNamePair { Id = 102 } } },
    onUnspecifiedError: result =>
    {
        Console.WriteLine($"The back end cannot be reached: {result.Message}");
        return Task.CompletedTask;
    });
// A null result ends the run with exit code 1, since every later step needs the prescription's
// EntryId.
if (created == null)
{
    return 1;
}
int id = created.EntryId;
Console.WriteLine($"Created prescription {id} ({created.PrescriptionData.NeakId}) with {created.PrescriptionProducts.Count} products");

QueryObject byNeakId = new();
byNeakId.AddFilter("NeakId", created.PrescriptionData.NeakId);
// Indexing listed[0] requires the filter to have matched at least one row.
List<MdPrescriptionList> listed = await prescriptions.GetPrescription(byNeakId);
Console.WriteLine($"Listed: {listed.Count} prescription(s), patient {listed[0].Patient.PatientIdentifierValue}, {listed[0].Products.Count} products");

DateTimeOffset dispenseDate = DateTimeOffset.Now;
// The && short-circuits, so the details request is sent only after CreateDispense returns true.
// The dispense products are mapped from the prescribed products.
bool dispensed = await dispenses.CreateDispense(id, new Dispense { DispenseDate = dispenseDate, Products = mapper.Map<List<DispenseProduct>>(created.PrescriptionProducts) })
    && await dispenses.CreateDispenseDetails(id, new DispenseDetails { Patient = patient });
MdPrescription dispensedPrescription = (await prescriptions.GetPrescriptionDispenseTime(dispenseDate, dispenseDate)).Find(item => item.EntryId == id);
Console.WriteLine($"Dispensed: {dispensed}, {dispensedPrescription.DispensedProducts.Count} products on {dispensedPrescription.DispenseData.DispenseDate:yyyy-MM-dd HH:mm}");

// FinanceData is built from the prescription header first. The next Map overlays the dispense data
// onto the same object, so any member both mappings set ends up with the dispense value.
FinanceData finance = mapper.Map<FinanceData>(dispensedPrescription.PrescriptionData);
mapper.Map(dispensedPrescription.DispenseData, finance);
// Every dispensed product gets financial code id 31 and legal type id 41 before CreateFinance
// sends them along with the header.
dispensedPrescription.DispensedProducts.ForEach(product => (product.NeakFinancialCode, product.NeakLegalType) = (new CodeNamePair { Id = 31 }, new CodeNamePair { Id = 41 }));
bool financed = await finances.CreateFinance(id, finance, dispensedPrescription.DispensedProducts);
Console.WriteLine($"Finance recorded: {financed}, doctor {finance.DoctorStampNumber}, patient {finance.PatientSsn}");

// The report window runs from yesterday to tomorrow: with today as day D it spans D-1 to D+1,
// which includes today's dispense.
DateTime start = DateTime.Today.AddDays(-1);
await reports.CreateReport(new GeneratePrescriptionReport { StartDate = start, EndDate = DateTime.Today.AddDays(1) });
// CreateReport returns only a bool, so the new report is looked up among the Draft headers.
// FindLast takes the last one in list order whose StartDate equals start.
FinanceReportHeader report = (await reports.GetReport(FinanceReportSubMissionState.Draft)).FindLast(item => item.StartDate == start);
// Keeps only the financed product ids of this prescription before they are added to the report.
List<FinancedProductIds> financedIds = (await finances.GetFinanceProductIds(start, DateTime.Today.AddDays(1), false)).FindAll(item => item.PrescriptionEntryId == id);
await reports.ReportAddPrescription(report.EntryId, FinanceReportPrescriptionType.Normal, financedIds);
// Reads the report back and picks this prescription's row by PrescriptionEntryId.
FinanceReportPrescription reported = (await reports.GetReportPrescription(report.EntryId)).Prescriptions.Find(item => item.PrescriptionEntryId == id);
Console.WriteLine($"Report {report.EntryId} ({report.State}): prescription {reported.PrescriptionIdentity} with {reported.Products.Count} products");
return 0;
