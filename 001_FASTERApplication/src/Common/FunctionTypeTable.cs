namespace FASTER.Application.Common
{
    /// <summary>
    /// The kinds of function a page belongs to, used to decide who may edit subsection membership.
    /// </summary>
    public enum FunctionTypeTable
    {
        TableLookup = 0
    }
}
