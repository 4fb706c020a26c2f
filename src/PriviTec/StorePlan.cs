/*
 * Three plan levels; Free is 0 and the enum's default.
 */
namespace PriviTec
{
    public enum StorePlan
    {
        Free,
        FullAccess,
        Partner
    }
}
