/// <summary>
/// Carries the gift type, its number (a coin amount or a ball row key), and the title and body text
/// that ItemGiftComponent displays.
/// </summary>
public class ItemGiftArgs
{
    public GiftType giftType;
    public int number;
    public string title_text;
    public string content_text;
    public ItemGiftArgs(GiftType giftType, int number, string title_text, string content_text)
    {
        this.giftType = giftType;
        this.number = number;
        this.title_text = title_text;
        this.content_text = content_text;
    }
}
