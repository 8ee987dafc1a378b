/*
 * Holds a report header as an EntityBase with start and end dates and its submission state, the
 * same enum GetReport takes as a filter.
 */
using System;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Shared.FinanceReport;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinanceReportHeaderResponse : EntityBase
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public FinanceReportSubMissionState State { get; set; }
}
