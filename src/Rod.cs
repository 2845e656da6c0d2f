/// <summary>
/// currentRodIndex refers to a rod's position in the list, not its id. price is subtracted on
/// purchase.
/// </summary>
public class Rod
{
    public int id;
    public string name;
    public string description;
    public string image;
    public int level;
    public int price;
}
