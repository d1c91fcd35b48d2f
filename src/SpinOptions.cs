/// <summary>
/// A set operations that can be allowed or not to be done by the springBackController.
/// </summary>
public class SpinOptions
{
    /// <summary>
    /// true means that springBackController is allowed to remove totalBet (regular spin) from user balance.
    /// </summary>
    public bool removeTotalBetFromBalance = true;
}
