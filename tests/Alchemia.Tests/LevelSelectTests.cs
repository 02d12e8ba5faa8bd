/*
 * Runs the host through the main menu, chapter panel and level panel. It checks which chapters and
 * levels open from LevelUnlocked and LevelStars in the save, which level ChapterPlay picks, and
 * what a freshly dealt board looks like. HasLine and Swapped scan a parsed board for three in a
 * row and for a move that would make one.
 */
using System.IO;
using Xunit;

namespace Alchemia.Tests
{
    public class LevelSelectTests
    {
        [Fact]
        public void ChoosingChapterOneAndLevelOneGivesAFullBoardWithItsBlocks()
        {
            using (Game game = new Game())
            {
                string output = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click 1", "wait 4", "show");
                // A new player starts with 500 coins and a full move bar, and level 1 shows no
                // power buttons.
                Assert.Contains("PanelGameDynamicBot, ButtonPause, LabelCoins \"500\", ProgressBarMoves 100%, StarsBestRoot", output);
                Assert.DoesNotContain("ButtonPower", output);
                // Only the text after the last show is checked, because earlier output does
                // contain the level panel.
                Assert.DoesNotContain("PanelLevel", output.Substring(output.LastIndexOf("> show")));
                string[,] board = Game.Board(output);
                for (int i = 0; i < 64; i++)
                {
                    // Cell i is x = i % 8, y = i / 8, so the blocks are 2,2, 5,2, 2,5 and 5,5.
                    bool block = i == 2 * 8 + 2 || i == 2 * 8 + 5 || i == 5 * 8 + 2 || i == 5 * 8 + 5;
                    // Each cell is a group letter followed by three characters; a block ends in B
                    // and every other cell ends in '.'.
                    Assert.Matches(block ? "^[A-F]\\.\\.B$" : "^[A-F]\\.\\.\\.$", board[i % 8, i / 8]);
                }
            }
        }

        [Fact]
        public void LockedChaptersAndLevelsDoNothingAndBackStepsOnePanel()
        {
            using (Game game = new Game())
            {
                string output = game.Play("click ButtonPlay", "click ButtonSelectChapter2", "show", "click ButtonSelectChapter1",
                    "click 2", "show", "key Escape", "show", "click ButtonChapterBack", "show");
                // Part 0 holds the navigation output, and parts 1 to 4 follow each show.
                string[] shows = output.Split("> show");
                // Chapter 2 is locked for a new player, so clicking it leaves the chapter list on
                // screen.
                Assert.Contains("  ButtonSelectChapter1\n  ButtonSelectChapter2, Lock\n", shows[1]);
                Assert.Contains("ButtonSelectChapter9, Lock", shows[1]);
                Assert.Contains("PanelLevel, CenterOnChild centred on \"1\"", shows[2]);
                Assert.Contains("ButtonLevel(Clone), Label \"1\"\n    ButtonLevel(Clone), Label \"2\", Lock\n", shows[2]);
                // Escape steps back from the level panel to the chapter panel, and
                // ButtonChapterBack then returns to the main menu.
                Assert.StartsWith("\nPanelChapter", shows[3]);
                Assert.StartsWith("\nPanel, ButtonPlay", shows[4]);
            }
        }

        [Fact]
        public void ProgressOpensChaptersShowsStarsAndCentresOnTheNextLevel()
        {
            using (Game game = new Game())
            {
                // LevelUnlocked 40 marks chapter 1 completed, opens chapter 2 and locks chapter 3.
                // Chapter 2 centres on level 41 and locks level 42.
                game.Save("{\"Player\":{\"LevelUnlocked\":40,\"LevelStars\":{\"Level001\":3,\"Level002\":1}}}");
                string output = game.Play("click ButtonPlay", "show", "click ButtonSelectChapter2", "show", "key Escape",
                    "click ButtonSelectChapter1", "show", "key Escape", "click ButtonChapterPlay", "key Escape");
                string[] shows = output.Split("> show");
                Assert.Contains("  ButtonSelectChapter1, Completed\n  ButtonSelectChapter2\n  ButtonSelectChapter3, Lock\n", shows[1]);
                Assert.Contains("centred on \"41\"", shows[2]);
                Assert.Contains("Label \"41\"\n    ButtonLevel(Clone), Label \"42\", Lock\n", shows[2]);
                Assert.Contains("Label \"1\", Star 1, Star 2, Star 3\n    ButtonLevel(Clone), Label \"2\", Star 1\n", shows[3]);
                // ChapterPlay opened level 41, and leaving with Escape stored it under SavedGames.
                Assert.Contains("\"Level041\"", File.ReadAllText(game.SaveFile));
            }
        }

        /// <summary>
        /// With 35 unlocked, level 36 is started. With 315 it is level 315 itself, not 316.
        /// </summary>
        [Theory]
        [InlineData(35, "Level036")]
        [InlineData(315, "Level315")]
        public void ChapterPlayStartsTheFirstLevelNotWonInsideTheLevelCount(int levelUnlocked, string levelId)
        {
            using (Game game = new Game())
            {
                game.Save("{\"Player\":{\"LevelUnlocked\":" + levelUnlocked + "}}");
                game.Play("click ButtonPlay", "click ButtonChapterPlay", "key Escape");
                Assert.Contains("\"SavedGames\":{\"" + levelId + "\"", File.ReadAllText(game.SaveFile));
            }
        }

        [Fact]
        public void ANewBoardHasNoLineOfThreeAndAMove()
        {
            using (Game game = new Game())
            {
                game.Save("{\"Player\":{\"LevelUnlocked\":20}}");
                string[,] board = Game.Board(game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click 20", "wait 4", "show"));
                Assert.False(HasLine(board));
                bool move = false;
                for (int i = 0; i < 64; i++)
                {
                    // && binds tighter than ||, so each bound check guards its own neighbour:
                    // right when x < 7, up when y < 7.
                    move |= i % 8 < 7 && Swapped(board, i % 8, i / 8, 1, 0) || i / 8 < 7 && Swapped(board, i % 8, i / 8, 0, 1);
                }
                Assert.True(move);
            }
        }

        private static bool Swapped(string[,] board, int x, int y, int dx, int dy)
        {
            // Clone copies the array, so the trial swap leaves the board that was passed in
            // unchanged.
            string[,] copy = (string[,])board.Clone();
            copy[x, y] = board[x + dx, y + dy];
            copy[x + dx, y + dy] = board[x, y];
            return HasLine(copy);
        }

        private static bool HasLine(string[,] board)
        {
            for (int i = 0; i < 64; i++)
            {
                int x = i % 8, y = i / 8;
                // The first character is the group letter; '.' marks a cell with no item and is
                // never counted as a line.
                char kind = board[x, y][0];
                // x < 6 and y < 6 keep x+2 and y+2 inside the 8 by 8 board.
                if (kind != '.' && (x < 6 && board[x + 1, y][0] == kind && board[x + 2, y][0] == kind || y < 6 && board[x, y + 1][0] == kind && board[x, y + 2][0] == kind))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
