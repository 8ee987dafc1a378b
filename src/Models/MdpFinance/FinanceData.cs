/*
 * Finance fields held on MdPrescription: doctor stamp and praxis code strings, a patient Ssn
 * string and a nullable birth date.
 */
using System;

namespace Velranex.Prescription.Models.MdpFinance;

public class FinanceData
{
    public string DoctorStampNumber { get; set; }
    public string DoctorPraxisOrganizationCode { get; set; }
    public string PatientSsn { get; set; }
    public DateTime? PatientBirthDate { get; set; }
}
