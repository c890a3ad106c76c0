/// <summary>
/// Static reward settings: codes 0, 1 and 3, a revive health, an added-money amount, and an
/// action-state enum.
/// </summary>
public class AdRewards
{
    public enum CurrentAction
    {
        pending,
        finished,
        calceled,
        needToClaim,
    }
    public static int revive = 0;
    public static int addMoney = 1;
    public static int money2x = 3;

    public static int reviveHealth = 1;

    public static int addMoneyAmm = 50;
}
