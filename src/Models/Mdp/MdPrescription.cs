/*
 * The full prescription entity. It holds the prescription data and prescribed products, the
 * dispense data and dispensed products, the FinanceData from the MdpFinance namespace, and a
 * remark string. Each part is a separate reference that may be null.
 */
using System.Collections.Generic;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Models.MdpFinance;

namespace Velranex.Prescription.Models.Mdp;

public class MdPrescription : EntityBase
{
    public PrescriptionData PrescriptionData { get; set; }
    public List<PrescriptionProduct> PrescriptionProducts { get; set; }
    public DispenseData DispenseData { get; set; }
    public List<DispenseProduct> DispensedProducts { get; set; }
    public FinanceData FinanceData { get; set; }
    public string Remark { get; set; }
}
