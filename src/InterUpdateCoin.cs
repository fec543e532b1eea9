/// <summary>
/// GameManager's refresh hooks (coins, build countdown, fly box, box counts).
/// </summary>
public delegate void InterUpdateCoin();
