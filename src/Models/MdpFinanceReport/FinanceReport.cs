/*
 * A report holding a list of FinanceReportPrescription entries.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Models.MdpFinanceReport;

public class FinanceReport
{
    public List<FinanceReportPrescription> Prescriptions { get; set; }
}
