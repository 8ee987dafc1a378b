/*
 * Describes a dispense as its date with time zone offset, plus its product requests.
 */
using System;
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class DispenseRequest
{
    public DateTimeOffset DispenseDate { get; set; }
    public List<DispenseProductRequest> Products { get; set; }
}
