/*
 * Contract for a Twitter client: sign-in, auth callback or cancel, tweeting, and a callback for
 * results.
 */
namespace Assets.Scripts.Common
{
    public interface ITwitter
    {
        void SetCallback(ITwitterCallback callback);

        void SignIn();

        void AuthCallback(string url);

        void AuthCancel();

        void Tweet(string text);
    }
}
