/*
 * Seven operations, valued 0 to 6 in declaration order, with the two prescription ones first.
 * Reordering the members changes their numbers.
 */
namespace Velranex.Prescription.Shared.Common;

public enum Operation
{
    PrescriptionAdd,
    PrescriptionDelete,
    DispenseAdd,
    DispenseDetails,
    DispenseUpdate,
    DispenseReview,
    DispenseDelete
}
