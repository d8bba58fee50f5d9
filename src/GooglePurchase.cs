/// <summary>
/// A Google Play purchase as the store hands it over: the signed purchase data, to be validated by the backend.
/// </summary>
public class GooglePurchase
{
    public class Payload
    {
        public string json;
        public string signature;
    }

    public Payload PayloadData = new Payload();
}
