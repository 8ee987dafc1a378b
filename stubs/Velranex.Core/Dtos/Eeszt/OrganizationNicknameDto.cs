// Small replacement of the maker's core library Velranex.Core, which cannot be had.
namespace Velranex.Core.Dtos.Eeszt;

public class OrganizationNicknameDto
{
    public string OrganizationNickname { get; set; }
}
