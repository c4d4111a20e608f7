/// <summary>
/// Shops. The normal shop is always open; the goblin shop and the black market only while the
/// server lists them (the login's "openShops"; App.Prop.IsShopOpened).
/// </summary>
public class ShopProp
{
    public enum ShopType
    {
        normal,
        goblin,
        black,
    }
}
