/*
 * Pairs a product entry id with a string-keyed value map, the same shape as the tuples of
 * EditDispenseProducts.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class EditProductRequest
{
    public int ProductEntryId { get; set; }
    public Dictionary<string, object> PathData { get; set; }
}
