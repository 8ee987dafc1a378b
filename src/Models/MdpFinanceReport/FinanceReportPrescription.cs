/*
 * A prescription within a report: its entry id, an identity string, a Normal or Magistral type,
 * and its product lines. The type defaults to Normal, the enum's first member.
 */
using System.Collections.Generic;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Shared.FinanceReport;

namespace Velranex.Prescription.Models.MdpFinanceReport;

public class FinanceReportPrescription : EntityBase
{
    public int PrescriptionEntryId { get; set; }
    public string PrescriptionIdentity { get; set; }
    public FinanceReportPrescriptionType PrescriptionType { get; set; }
    public List<FinanceReportProduct> Products { get; set; }
}
