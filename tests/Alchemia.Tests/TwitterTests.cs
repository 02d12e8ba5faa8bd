/*
 * Drives the Twitter panel by sending the host auth callbacks and cancel messages, typing into the
 * tweet box and posting. A granted callback enables the box and submitting returns to the menu; a
 * denied one shows ERROR with the box off.
 */
using Xunit;

namespace Alchemia.Tests
{
    public class TwitterTests
    {
        [Theory]
        [InlineData("click ButtonTweetSubmit")]
        [InlineData("submit InputTweet")]
        public void SigningInLetsThePlayerPostInCapitals(string post)
        {
            using (Game game = new Game())
            {
                // A callback carrying a token and verifier signs in. The box then holds the typed
                // text after the fixed opening, all in capitals, and either post command sends it.
                string[] shows = game.Play("click ButtonTwitter", "show", "send MainModel OnTwitterAuthCallback https://example.org/cb?oauth_token=t&oauth_verifier=v",
                    "type InputTweet Wow", "show", post, "show").Split("> show");
                Assert.StartsWith("\nPanelTwitter, InputTweet <> (off), ButtonTweetBack\n", shows[1]);
                Assert.StartsWith("\nPanelTwitter, InputTweet <CHECK THIS GAME OUT!WOW>, ButtonTweetSubmit, ButtonTweetBack\n", shows[2]);
                Assert.Contains("Tweet: CHECK THIS GAME OUT!WOW\n", shows[2]);
                Assert.StartsWith("\nPanel, ButtonPlay", shows[3]);
            }
        }

        [Theory]
        [InlineData("send MainModel OnTwitterAuthCancel")]
        [InlineData("click ButtonTweetBack")]
        [InlineData("key Escape")]
        public void AFailedSignInShowsAnErrorAndCancellingReturnsToTheMenu(string cancel)
        {
            using (Game game = new Game())
            {
                // A denied callback leaves the box off with ERROR in it, and each of the three
                // cancel inputs returns to the main menu.
                string[] shows = game.Play("click ButtonTwitter", "send MainModel OnTwitterAuthCallback https://example.org/cb?denied=1", "show", cancel, "show").Split("> show");
                Assert.StartsWith("\nPanelTwitter, InputTweet <ERROR> (off), ButtonTweetBack\n", shows[1]);
                Assert.StartsWith("\nPanel, ButtonPlay", shows[2]);
            }
        }
    }
}
