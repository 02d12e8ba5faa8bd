/*
 * Calls back into the user of an ITwitter for submit-state changes and failed or cancelled
 * sign-ins.
 */
namespace Assets.Scripts.Common
{
    public interface ITwitterCallback
    {
        void SetSubmitStatus(bool enabled);

        void OnAuthCancel();

        void OnAuthFailed();
    }
}
