using Microsoft.AspNetCore.Components;

namespace NorreVik.Web.Client.Components
{
    /// <summary>
    /// Page links for a list of Totalrows rows shown RowsInAPage at a time: at most ColumnsInPager
    /// links around PageNumber, with previous and next. A click hands the page number to
    /// PageChanged.
    /// </summary>
    public partial class Pager : ComponentBase
    {
        [Parameter] public int Totalrows { get; set; }
        [Parameter] public int PageNumber { get; set; }
        [Parameter] public int RowsInAPage { get; set; }
        [Parameter] public int ColumnsInPager { get; set; }
        [Parameter] public EventCallback<int> PageChanged { get; set; }

        private int PageCount => RowsInAPage > 0 ? (Totalrows + RowsInAPage - 1) / RowsInAPage : 0;
        private int LastPage => Math.Min(PageCount, Math.Max(PageNumber - ColumnsInPager / 2, 1) + ColumnsInPager - 1);
        private int FirstPage => Math.Max(1, LastPage - ColumnsInPager + 1);
    }
}
