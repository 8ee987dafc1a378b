/*
 * Two report prescription kinds. Normal is 0 and is therefore the default.
 */
namespace Velranex.Prescription.Shared.FinanceReport;

public enum FinanceReportPrescriptionType
{
    Normal,
    Magistral
}
