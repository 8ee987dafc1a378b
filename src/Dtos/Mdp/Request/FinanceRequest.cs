/*
 * Carries the finance header (doctor stamp, praxis organization code, patient SSN and an optional
 * birth date) plus a list of FinanceProductRequest lines.
 */
using System;
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class FinanceRequest
{
    public string DoctorStampNumber { get; set; }
    public string DoctorPraxisOrganizationCode { get; set; }
    public string PatientSsn { get; set; }
    public DateTime? PatientBirthDate { get; set; }
    public List<FinanceProductRequest> Products { get; set; }
}
