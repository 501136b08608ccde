/*
 * Lists content types; Xml is 0, so it is the default value.
 */
namespace FASTER.Application.Common
{
    public enum RestContentType
    {
        Form_UrlEncoded = 4,
        Html = 2,
        Json = 1,
        Plain = 3,
        Xml = 0
    }
}
