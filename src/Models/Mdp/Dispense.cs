/*
 * Pairs a DispenseDate offset with a list of DispenseProduct entries.
 */
using System;
using System.Collections.Generic;

namespace Velranex.Prescription.Models.Mdp;

public class Dispense
{
    public DateTimeOffset DispenseDate { get; set; }
    public List<DispenseProduct> Products { get; set; }
}
