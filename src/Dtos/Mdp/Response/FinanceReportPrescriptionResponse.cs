/*
 * Holds a prescription row in a report. It carries both its own EntityBase id and a prescription
 * entry id, plus the identity string, report type and product lines.
 */
using System.Collections.Generic;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Shared.FinanceReport;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinanceReportPrescriptionResponse : EntityBase
{
    public int PrescriptionEntryId { get; set; }
    public string PrescriptionIdentity { get; set; }
    public FinanceReportPrescriptionType PrescriptionType { get; set; }
    public List<FinanceReportProductResponse> Products { get; set; }
}
