/*
 * Holds the finance header as returned: the same four fields as FinanceRequest, without its
 * product list.
 */
using System;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinanceDataResponse
{
    public string DoctorStampNumber { get; set; }
    public string DoctorPraxisOrganizationCode { get; set; }
    public string PatientSsn { get; set; }
    public DateTime? PatientBirthDate { get; set; }
}
