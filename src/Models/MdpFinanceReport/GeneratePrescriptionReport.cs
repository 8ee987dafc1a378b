/*
 * Carries the DateTime start and end bounds of a report period.
 */
using System;

namespace Velranex.Prescription.Models.MdpFinanceReport;

public class GeneratePrescriptionReport
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
