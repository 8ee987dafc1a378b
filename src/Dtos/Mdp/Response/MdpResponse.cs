/*
 * Holds one whole prescription as an EntityBase: header data, prescribed products, dispense header
 * and dispensed products, finance header and a remark.
 */
using System.Collections.Generic;
using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class MdpResponse : EntityBase
{
    public MdpDataResponse PrescriptionData { get; set; }
    public List<MdpProductResponse> PrescriptionProducts { get; set; }
    public DispenseDataResponse DispenseData { get; set; }
    public List<DispenseProductResponse> DispensedProducts { get; set; }
    public FinanceDataResponse FinanceData { get; set; }
    public string Remark { get; set; }
}
