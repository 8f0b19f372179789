using Helpshift;

public static class HelpshiftStartup
{
    public static void ShowHelp()
    {
        HelpshiftSdk.getInstance().showFAQs();
    }
}
