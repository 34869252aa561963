// Stand-in for the app store's billing plug-in. It answers unpaid: Buy answers false and Restore
// restores nothing. Only a test's own call to AnswerPaidForTest makes Buy answer paid.
public static class ShopManager
{
    public delegate void ShopEvent(bool success, string message);

    public static event ShopEvent OnShopResponse;

    private static bool ms_answerPaid;

    public static void AnswerPaidForTest(bool paid)
    {
        ms_answerPaid = paid;
    }

    public static void Buy(string productId)
    {
        Respond(ms_answerPaid, ms_answerPaid ? productId + " purchased" : productId + " not paid");
    }

    public static void Restore()
    {
        Respond(false, "nothing to restore");
    }

    private static void Respond(bool success, string message)
    {
        if (OnShopResponse != null)
        {
            OnShopResponse(success, message);
        }
    }
}
