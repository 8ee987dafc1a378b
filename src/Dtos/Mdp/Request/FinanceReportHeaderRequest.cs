/*
 * Holds the start and end dates of a report header as DateTime values without an offset.
 */
using System;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class FinanceReportHeaderRequest
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
