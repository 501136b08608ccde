using Csla;

namespace FASTER.Application.TableLookup
{
    public partial class TLMergeReasonInfoList
    {
    }
}
