using System;
using PlayFab.ClientModels;
using TELVEZO;

/// <summary>
/// A PlayFab news item: its title names the kind ("Tip", "Sale"...; anything else is news) and its body is the text.
/// </summary>
public class TitleNewsPlayfab : TitleNewsBase
{
    public TitleNewsPlayfab(TitleNewsItem item)
    {
        type = Enum.TryParse(item.Title, true, out TitleNewsType kind) ? kind : TitleNewsType.News;
        text = item.Body;
    }
}
