/*
 * Holds the date range for report generation, the same shape as FinanceReportHeaderRequest.
 */
using System;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class GeneratePrescriptionReportRequest
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
