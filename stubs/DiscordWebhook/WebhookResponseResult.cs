// Stand-in for the Discord webhook asset's WebhookResponseResult: how a post went.
namespace DiscordWebhook
{
    public class WebhookResponseResult
    {
        public bool isSuccess;
        /// <summary>The response body (the message JSON on success).</summary>
        public string response;
        public string error;
        public long statusCode;
    }
}
