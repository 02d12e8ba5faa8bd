/*
 * Checks the main menu: the loading panel, the first-run defaults written to the save, the
 * locale-dependent label text, the sound, music and hints toggles and their persistence, the rate
 * button and quitting. Each case runs the host one or more times against the same save folder.
 */
using System.IO;
using Xunit;

namespace Alchemia.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void LoadsThenOpensTheMainMenuInThePlayersLanguageWithNewPlayerDefaults()
        {
            using (Game game = new Game())
            {
                // Run adds no leading wait, so the show at 0.1 s still finds the loading panel and
                // the one after 1 s finds the menu.
                string[] shows = game.Run("en_US.UTF-8", "wait 0.1", "show", "wait 1", "show").Split("> show");
                Assert.StartsWith("\nPanelLoading\n", shows[1]);
                Assert.Contains("Panel, ButtonPlay, ButtonRate, ButtonSound, ButtonMusic, ButtonHints, LabelHints \"Hints On\" #552A17", shows[2]);
                Assert.DoesNotContain("PanelLoading", shows[2]);
                // The first run writes the new-player defaults: everything on and 500 coins.
                Assert.Matches("\"SoundOn\":true,\"MusicOn\":true,\"HintsOn\":true,\"Coins\":500", File.ReadAllText(game.SaveFile));

                // A second run in the same folder under the Russian locale shows the hints label
                // in Russian.
                Assert.Contains("LabelHints \"Подсказки вкл.\"", game.Run("ru_RU.UTF-8", "wait 1", "show"));
            }
        }

        [Fact]
        public void SoundMusicAndHintsFlipTheirSettingAndLookAndOutliveARestart()
        {
            using (Game game = new Game())
            {
                string first = game.Play("click ButtonSound", "click ButtonMusic", "click ButtonHints", "show", "wait 1");
                Assert.Single(first.Split("Sound: Button"), part => part.Contains("> click ButtonMusic"));
                Assert.Contains("> click ButtonMusic\nMusic stopped", first);
                Assert.Contains("ButtonSound [ButtonSoundOff], ButtonMusic [ButtonMusicOff], ButtonHints, LabelHints \"Hints Off\" #808080", first);

                // A second process reads the same save, so all three settings stay off. No sound
                // is printed because sound is off, and turning music back on starts the theme.
                string second = game.Play("show", "click ButtonMusic");
                Assert.Contains("ButtonSound [ButtonSoundOff], ButtonMusic [ButtonMusicOff], ButtonHints, LabelHints \"Hints Off\" #808080", second);
                Assert.DoesNotContain("Sound:", second);
                Assert.EndsWith("> click ButtonMusic\nMusic: Alchemia Theme\n", second);
            }
        }

        [Fact]
        public void RateOpensTheStorePageAndSavesTheVote()
        {
            using (Game game = new Game())
            {
                // The output is checked for a store URL, and the save for DisabledVote and
                // CastedVote both set.
                Assert.Contains("Open URL: market://details?id=", game.Play("click ButtonRate"));
                Assert.Contains("\"DisabledVote\":true,\"CastedVote\":true", File.ReadAllText(game.SaveFile));
            }
        }

        [Fact]
        public void EscapeOnTheMainMenuEndsTheProgram()
        {
            using (Game game = new Game())
            {
                // After Escape the host exits, so the later show prints nothing.
                Assert.EndsWith("> key Escape\n", game.Play("key Escape", "show"));
            }
        }
    }
}
