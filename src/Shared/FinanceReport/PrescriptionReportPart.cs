/*
 * Two report parts: Summary, which is 0 and the default, and Prescriptions, which is 1.
 */
namespace Velranex.Prescription.Shared.FinanceReport;

public enum PrescriptionReportPart
{
    Summary,
    Prescriptions
}
