// Stand-in for the platform SDK (billing, sign-in, tool bar): a plain stand-in that prints each call.
// Pay always answers unpaid, through the game's payment callback `onPayResult`. The pay group,
// whether an order id is needed and whether the tool bar button shows are settings here, not
// constants in the game.
using System;

public class PlatformSDK
{
    /// <summary>The game's payment callback: (paid, order id or the SetPay id).</summary>
    public static Action<bool, string> onPayResult;

    public static int PayGroup = 1;
    public static bool NeedPayID = false;
    public static bool ShowToolBarButton = false;
    public static string SignedInAccount = Environment.GetEnvironmentVariable("GAME_ACCOUNT") is string s && s.Length > 0 ? s : "guest";
    public static bool ToolBarShown;

    int orderId;

    static void Print(string msg) { Console.WriteLine("[PlatformSDK] " + msg); }

    /// <summary>The signed-in user's account name.</summary>
    public string AccountName { get { Print("AccountName " + SignedInAccount); return SignedInAccount; } }

    public void SecPay(string type) { Print("SecPay " + type); }

    public int GetPlatPayConfig() { Print("GetPlatPayConfig " + PayGroup); return PayGroup; }

    public void SetPay(int id, int count, int price, string name, string desc)
    {
        Print("SetPay " + id + " " + count + " " + price + " " + name + " " + desc);
        orderId = id;
    }

    public bool IsNeedPayID() { Print("IsNeedPayID " + NeedPayID); return NeedPayID; }

    public void Pay(string order)
    {
        string id = string.IsNullOrEmpty(order) ? orderId.ToString() : order;
        Print("Pay " + id + " -> unpaid");
        if (onPayResult != null) onPayResult(false, id);
    }

    public void ShowToolBar(bool show) { Print("ShowToolBar " + show); ToolBarShown = show; }

    public bool isShowToolBarButton() { Print("isShowToolBarButton " + ShowToolBarButton); return ShowToolBarButton; }
}
