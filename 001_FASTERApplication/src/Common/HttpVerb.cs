/*
 * Lists HTTP methods; GET is 0, so it is the default, and the others are 1 to 3.
 */
namespace FASTER.Application.Common
{
    public enum HttpVerb
    {
        DELETE = 3,
        GET = 0,
        POST = 1,
        PUT = 2
    }
}
