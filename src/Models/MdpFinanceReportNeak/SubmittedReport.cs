/*
 * Carries only a submission state, which is Draft by default.
 */
using Velranex.Prescription.Shared.FinanceReport;

namespace Velranex.Prescription.Models.MdpFinanceReportNeak;

public class SubmittedReport
{
    public FinanceReportSubMissionState State { get; set; }
}
