// Stand-in of the pharmacy back end: the in-memory records and their conversions from requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Http;
using Velranex.Core.Dtos.Eeszt;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using static MdpBackend.Answers;

namespace MdpBackend;

public class Store
{
    private int lastId;

    public Dictionary<int, MdpResponse> Prescriptions { get; } = new();
    public HashSet<int> Closed { get; } = new();
    /// <summary>The national registry's prescriptions by EESZT id, with the date each was registered.</summary>
    public Dictionary<string, (MdpResponse Copy, DateTime Date)> Registry { get; } = new();
    public Dictionary<int, FinanceReportHeaderResponse> Reports { get; } = new();
    public Dictionary<int, List<FinanceReportPrescriptionResponse>> ReportPrescriptions { get; } = new();

    public int NextId()
    {
        return Interlocked.Increment(ref lastId);
    }

    public string NewIdentity()
    {
        return $"RX{NextId():D8}";
    }

    public IResult Read(int id, Func<MdpResponse, IResult> action)
    {
        return Prescriptions.TryGetValue(id, out MdpResponse prescription) ? action(prescription) : NotFound("Prescription", id);
    }

    /// <summary>A closed prescription refuses every change.</summary>
    public IResult Change(int id, Func<MdpResponse, IResult> action)
    {
        return Read(id, prescription => Closed.Contains(id) ? Rule($"Prescription {id} is closed.") : action(prescription));
    }

    public IResult Dispensed(int id, Func<MdpResponse, IResult> action)
    {
        return Change(id, prescription => prescription.DispenseData == null ? Rule($"Prescription {id} has no dispense.") : action(prescription));
    }

    public IResult Report(int id, Func<FinanceReportHeaderResponse, List<FinanceReportPrescriptionResponse>, IResult> action)
    {
        return Reports.TryGetValue(id, out FinanceReportHeaderResponse header) ? action(header, ReportPrescriptions[id]) : NotFound("Report", id);
    }

    public IEnumerable<MdpResponse> DispensedBetween(DateTimeOffset start, DateTimeOffset end)
    {
        return Prescriptions.Values.Where(item => item.DispenseData?.DispenseDate >= start && item.DispenseData?.DispenseDate <= end);
    }

    /// <summary>Prescriptions with finance data dispensed within the bounds; neakReported tells whether they are in a report.</summary>
    public IEnumerable<MdpResponse> Financed(DateTimeOffset start, DateTimeOffset end, bool? neakReported)
    {
        return DispensedBetween(start, end).Where(item => item.FinanceData != null
            && (neakReported == null || ReportPrescriptions.Values.Any(list => list.Any(entry => entry.PrescriptionEntryId == item.EntryId)) == neakReported));
    }

    public MdpResponse Create(MdpRequest request)
    {
        MdpResponse prescription = new()
        {
            EntryId = NextId(),
            PrescriptionData = new MdpDataResponse
            {
                NeakId = request.NeakId,
                EesztId = request.EesztId,
                Patient = Patient(request.Patient),
                PrescribingDoctor = request.Doctor == null ? null : new DoctorResponse
                {
                    PrescriptionCategory = Code(request.Doctor.PrescriptionCategoryId),
                    StampNumber = request.Doctor.StampNumber,
                    EnkkId = request.Doctor.EnkkId,
                    OrganizationUnitNnkId = request.Doctor.OrganizationUnitNnkId
                },
                CounterSign = request.Countersign,
                PrescriptionType = Code(request.PrescriptionTypeId),
                Bno = Code(request.BnoId),
                ProductType = Code(request.ProductTypeId)
            },
            PrescriptionProducts = (request.Products ?? new()).Select(Product).ToList(),
            DispensedProducts = new()
        };
        Prescriptions[prescription.EntryId] = prescription;
        return prescription;
    }

    public MdpProductResponse Product(MdpProductRequest request)
    {
        return new MdpProductResponse
        {
            EntryId = NextId(),
            PrescriptionTitle = Code(request.PrescriptionTitleId),
            Iso = Code(request.IsoId),
            Ttt = Code(request.MedicalDeviceId)
        };
    }

    public DispenseProductResponse DispensedProduct(DispenseProductRequest request)
    {
        return new DispenseProductResponse
        {
            EntryId = NextId(),
            DispenseTitle = Code(request.DispenseTitleId),
            Ttt = Code(request.MedicalDeviceId),
            SubsidizationCategory = Code(request.SubsidizationCategoryId),
            PrescriptionProductEntryId = request.PrescriptionProductEntryId
        };
    }

    /// <summary>The patient keeps the entry id that the pharmacy gave it.</summary>
    public static PatientResponse Patient(PatientRequest request)
    {
        return request == null ? null : new PatientResponse
        {
            EntryId = request.EntryId,
            PatientIdentifierType = Code(request.PatientIdentifierTypeId),
            Nationality = Code(request.NationalityId),
            Gender = Code(request.GenderId),
            BirthDate = request.BirthDate,
            PatientIdentifierValue = request.PatientIdentifierValue
        };
    }

    public static GetEesztStatusDto Status(string eesztId, string message)
    {
        return new GetEesztStatusDto { EesztId = eesztId, Messages = new() { new GetEesztStatusMessageDto { Message = message } } };
    }
}
