/*
 * Declares no members, so its instances carry no data.
 */
namespace Velranex.Prescription.Models.Mdp.Eeszt;

public class EesztUser
{
}
