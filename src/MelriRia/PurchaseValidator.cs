/*
 * Asks the server to validate a store receipt for a coin pack. It sends the player's standard
 * report fields plus the pack tag, totalCoins (which includes any discount), the dollar price and
 * the receipt. The response's validpurchase boolean then selects onValidPurchase or
 * onInvalidPurchase.
 */
using System.Collections.Generic;


namespace MelriRia
{
    public class PurchaseValidator
    {
        public static void validatePurchase(Player player, CoinPackData pack, string reciept, System.Action onValidPurchase, System.Action onInvalidPurchase)
        {
            var standardFields = Reporter.makeStandardReport(player);
            var fields = new Dictionary<string, string>
            {
                {"packID", pack.coinPackTag},
                { "coins",pack.totalCoins.ToString()},
                {"dollars", pack.dollars.ToString()},
                { "reciept", reciept},
            };

            var request = ServerRequest.createRequest();
            request.addFields(standardFields);
            request.addFields(fields);
            request.sendRequest("validatepurchase.php", (www) =>
                {
                    UnityEngine.Debug.Log("validatepurchase: " + www.text);
                    JSONObject json = new JSONObject(www.text);

                    if(json)
                    {
                        // If the reply does not parse or lacks validpurchase, neither callback
                        // runs, and no failure handler is given to sendRequest here.
                        JSONObject valid = json.GetField("validpurchase");
                        if(valid)
                        {
                            if(valid.b)
                            {
                                if(onValidPurchase != null) onValidPurchase();
                            }
                            else
                            {
                                if(onInvalidPurchase != null) onInvalidPurchase();
                            }
                        }
                    }
                });
        }
    }
}
