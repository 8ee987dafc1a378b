/*
 * Groups product entries, each with a reason, under one prescription entry id.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class InvalidPrescriptionForFinanceReportResponse
{
    public int PrescriptionEntryId { get; set; }
    public List<InvalidProductForFinanceReportResponse> Products { get; set; }
}
