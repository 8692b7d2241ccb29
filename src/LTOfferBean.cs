/// <summary>
/// One row of the LTOffer table: a limited-time offer.
/// </summary>
public class LTOfferBean
{
    public string StringID;
    public int DurationHour;
    public string Reward2;
    public int NumReward3;
}
