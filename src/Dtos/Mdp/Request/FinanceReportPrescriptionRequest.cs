/*
 * Sends a report prescription as its identity string, a FinanceReportPrescriptionType and product
 * lines made of nullable ids.
 */
using System.Collections.Generic;
using Velranex.Prescription.Shared.FinanceReport;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class FinanceReportPrescriptionRequest
{
    public string PrescriptionIdentity { get; set; }
    public FinanceReportPrescriptionType PrescriptionType { get; set; }
    public List<FinanceReportProductRequest> Products { get; set; }
}
