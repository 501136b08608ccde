/*
 * Lists setting groups: LdapSettings is 1 and GlobalSettings is 2.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum SettingType
    {
        GlobalSettings = 2,
        LdapSettings = 1
    }
}
