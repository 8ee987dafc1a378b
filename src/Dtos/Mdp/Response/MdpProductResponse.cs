/*
 * Holds a prescribed product as an EntityBase with title, Iso and Ttt as code-name pairs.
 * MdpProductRequest sends a medical device id where this has Ttt.
 */
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class MdpProductResponse : EntityBase
{
    public CodeNamePairDto PrescriptionTitle { get; set; }
    public CodeNamePairDto Iso { get; set; }
    public CodeNamePairDto Ttt { get; set; }
}
