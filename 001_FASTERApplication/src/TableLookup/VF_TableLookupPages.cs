using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    // The rights each table-lookup page checks (code tables are maintained under Setup) and the
    // record text its subsection control shows.

    public partial class VF_AssetShop
    {
        protected DomainName FrameworkObject
        {
            get { return DomainName.Setup; }
        }

        protected string RecordText
        {
            get { return TLAssetShopTable.FormLabel; }
        }
    }

    public partial class VF_ControlCharts
    {
        protected DomainName FrameworkObject
        {
            get { return DomainName.Setup; }
        }
    }

    public partial class VF_ControlChartsExceptions
    {
        protected DomainName FrameworkObject
        {
            get { return DomainName.Setup; }
        }
    }
}
