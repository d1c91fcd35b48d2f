/*
 * Turns an inbox action JSON object into an IInboxAction by its "type" field: coin_gift, discount
 * and fb_gift each map to one class, and any other type is logged as an error and yields null.
 */
namespace MelriRia
{
	public class InboxActionFactory
	{
        public InboxActionFactory()
        {
            // nothing to do.
        }

        public IInboxAction createInboxAction(JSONObject inboxAction)
        {
            string actionType = inboxAction.GetField("type").str;

            if (actionType == "coin_gift")
                return new GiftInboxAction(inboxAction);

            if (actionType == "discount")
                return new DiscountInboxAction(inboxAction);

            if (actionType == "fb_gift")
                return new FBGiftAction(inboxAction);

            LogManager.instance.LogError("InboxActionFactory::could not find class implementation for action type:" + actionType);

            return null;
        }
    }
}
