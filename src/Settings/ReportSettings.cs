/*
 * Holds a single integer setting together with the name of the "MdpReport" configuration section.
 */
namespace Velranex.Prescription.Implementations.Settings;

public class ReportSettings
{
    public static readonly string CONFIG_MDPREPORT_SECTION_NAME = "MdpReport";

    public int DecadeNumberPerMonth { get; set; }
}
