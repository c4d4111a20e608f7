/// <summary>
/// Recharge result codes: SUCCESS is 0, and the others follow as 1 to 3.
/// </summary>
internal class RechargeDef
{
    public enum ResCode
    {
        SUCCESS = 0,
        NOT_ENOUGH_MONEY,
        ONCE_ONLY,
        ACCOUNT_ERROR
    }
}
