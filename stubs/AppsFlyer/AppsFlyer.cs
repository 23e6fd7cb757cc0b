// Stand-in for the AppsFlyer attribution service: a receipt to validate is printed.
using System;
using System.Collections.Generic;

public class AppsFlyer
{
    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> additionalParameters)
    {
        Console.WriteLine("[appsflyer] validateReceipt " + publicKey + " " + price);
    }
}
