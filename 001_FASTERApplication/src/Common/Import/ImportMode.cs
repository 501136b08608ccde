/*
 * Nine import modes, each pinned to an explicit value from 0 to 8.
 */
namespace FASTER.Application.Common.Import
{
    public enum ImportMode
    {
        Strict = 0,
        Loose = 1,
        Add = 2,
        AddOnly = 3,
        AddOrUpdate = 4,
        Create = 5,
        Default = 6,
        Standard = 7,
        Update = 8,
    }

}
