// Stand-in for the phone of the Windows Mobile device: Microsoft.WindowsMobile.Telephony.Phone
// (Microsoft.WindowsMobile.Telephony.dll) and the SMS compose form of
// Microsoft.WindowsMobile.PocketOutlook.MessagingApplication (Microsoft.WindowsMobile.PocketOutlook.dll),
// which the Call and Send SMS row actions use. Nothing is dialled or sent here: each call prints what would be.
using System;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        /// <summary>Dials the number, as the device's phone does.</summary>
        public static void Talk(string phoneNumber)
        {
            Console.WriteLine("Phone: dialling " + phoneNumber);
        }
    }
}

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public static class MessagingApplication
    {
        /// <summary>Opens the device's compose form of the account ("SMS") addressed to the recipients.</summary>
        public static void DisplayComposeForm(string accountName, string toAddresses)
        {
            Console.WriteLine("Messaging: " + accountName + " to " + toAddresses);
        }
    }
}
