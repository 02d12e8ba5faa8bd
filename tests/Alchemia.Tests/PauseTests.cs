/*
 * Checks the pause panel and the two ways of leaving a level. Resume keeps the board, restart asks
 * first and deals a new board, and quit keeps the level's save so it resumes the same way, even in
 * a new process.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Alchemia.Tests
{
    public class PauseTests
    {
        [Theory]
        [InlineData("click ButtonPause")]
        [InlineData("key Escape")]
        [InlineData("key JoystickButton7")]
        public void PausingAndResumingKeepsTheBoard(string pause)
        {
            using (Game game = new Game())
            {
                // 20 saved swaps show 80%, against 100% for 25 in PlayingTests, which fits 20/25.
                game.SaveBoard("Level011", 20, 0, "\"LevelUnlocked\":10,", PlayingTests.Rows);
                // The same sequence is run with each pause input: the button, Escape and a
                // joystick button.
                string[] shows = PlayingTests.Play(game, "11", "show", pause, "show", "click ButtonPauseResume", "wait 1", "show");
                Assert.Contains("PanelPause, ButtonPauseResume, ButtonPauseQuit, ButtonPauseRestart", shows[2]);
                Assert.Contains("ProgressBarMoves 80%", shows[3]);
                Assert.Equal(Game.Board(shows[1]), Game.Board(shows[3]));
            }
        }

        [Fact]
        public void RestartAsksFirstThenStartsTheLevelAnewAndDropsTheSave()
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 20, 0, "\"LevelUnlocked\":10,", PlayingTests.Rows);
                string[] shows = PlayingTests.Play(game, "11", "show", "key Escape", "click ButtonPauseRestart", "show", "click ButtonRestartNo", "show",
                    "click ButtonPauseRestart", "click ButtonRestartYes", "wait 4", "show");
                Assert.Contains("PanelRestart, ButtonRestartYes, ButtonRestartNo", shows[2]);
                Assert.StartsWith("\nPanelPause", shows[3]);
                Assert.Contains("ProgressBarMoves 100%", shows[4]);
                // After Yes the board is dealt afresh, the move bar is full and SavedGames is
                // emptied.
                Assert.NotEqual(Game.Board(shows[1]), Game.Board(shows[4]));
                Assert.Contains("\"SavedGames\":{}", File.ReadAllText(game.SaveFile));
            }
        }

        [Fact]
        public void AQuitLevelResumesAsItWasLastSavedAlsoAfterARestartOfTheProgram()
        {
            using (Game game = new Game())
            {
                // Level 9 is saved at its second field (FieldIndex 1) with a horizontal bonus at
                // 7,7.
                game.SaveBoard("Level009", 20, 1, "\"LevelUnlocked\":10,", PlayingTests.Layout("7,7,B- 5,5,DW 2,2,.H 0,1,AB 1,1,AL 3,1,A"));
                string[] first = PlayingTests.Play(game, "9", "touch 150 250", "touch 210 250", "wait 16", "show", "quit");
                // The second run first shows the resumed board. It then quits through pause and
                // reopens level 9 from the menus.
                string[] second = PlayingTests.Play(game, "9", "show", "key Escape", "click ButtonPauseQuit", "click ButtonPlay",
                    "click ButtonSelectChapter1", "click 9", "wait 3", "show");
                Assert.Equal(Game.Board(first[1]), Game.Board(second[1]));
                Assert.Equal(Game.Board(first[1]), Game.Board(second[2]));
                // Only the saved horizontal bonus is on the board; the swap made none.
                Assert.Single(Game.Board(second[2]).Cast<string>(), cell => cell[1] == '-');
                Assert.Contains("ProgressBarMoves 63%", second[2]);
                // One swap took the saved 20 to 19, and the field index was kept.
                Assert.Contains("\"SwapLimit\":19,\"FieldIndex\":1", File.ReadAllText(game.SaveFile));
            }
        }
    }
}
