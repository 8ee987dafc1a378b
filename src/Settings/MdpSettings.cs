/*
 * Holds two boolean Eeszt report import switches together with the name of the "Mdp" configuration
 * section.
 */
namespace Velranex.Prescription.Implementations.Settings;

public class MdpSettings
{
    public static readonly string CONFIG_MDP_SECTION_NAME = "Mdp";
    public bool EesztReportImportEnabled { get; set; }
    public bool EesztReportImportAndBookEnabled { get; set; }
}
