/*
 * Groups, under one prescription entry id, product entries that each carry a reason string.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Models.MdpFinance;

public class InvalidPrescriptionForFinanceReport
{
    public int PrescriptionEntryId { get; set; }
    public List<InvalidProductForFinanceReport> Products { get; set; }
}
