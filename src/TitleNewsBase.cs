using TELVEZO;

/// <summary>
/// A news item of the title: its kind (a tip, a sale, news...) and its text.
/// </summary>
public class TitleNewsBase
{
    public TitleNewsType type;
    public string text;
}
