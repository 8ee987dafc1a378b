/*
 * Wraps a list of report prescription responses.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinanceReportResponse
{
    public List<FinanceReportPrescriptionResponse> Prescriptions { get; set; }
}
