public class AdRewards
{
    public enum CurrentAction
    {
        /// <summary>
        /// These are integer reward codes; money2x skips 2.
        /// </summary>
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
