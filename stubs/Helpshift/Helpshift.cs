// Stand-in for the Helpshift help desk SDK: not Helpshift, only what HelpshiftStartup calls; showing help prints that it was asked for.
using System;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static readonly HelpshiftSdk instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return instance;
        }

        public void showFAQs()
        {
            Console.WriteLine("Helpshift: help was asked for (FAQs).");
        }
    }
}
