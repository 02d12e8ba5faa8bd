/*
 * Holds the shared board helpers, Layout, Play, Rows and WinRows, and the tests for normal play.
 * These cover swaps, locks, holes, winning, losing, fields, the rating prompt, hints and the
 * reshuffling of a board with no move. Play walks the menus to a level, and each test compares
 * boards and panels printed after each show.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Alchemia.Tests
{
    public class PlayingTests
    {
        /// <summary>
        /// Row y=1 becomes A(block) A(locked) C A E F A B, so moving an A into 2,1 makes three A on
        /// 0..2 over the block and the lock.
        /// </summary>
        public static readonly string[] Rows = Layout("7,7,BB 5,5,DW 2,2,.H 0,1,AB 1,1,AL 3,1,A");

        /// <summary>
        /// The same row as Rows, but without the 7,7 block, so clearing the block at 0,1 leaves no
        /// prop and wins.
        /// </summary>
        public static readonly string[] WinRows = Layout("2,2,.H 0,1,AB 1,1,A 3,1,A");

        public static string[] Layout(string cells)
        {
            // Row r from the top gets letter (x + 2r) % 6, so the top row reads A B C D E F A B.
            // Neighbours in a row differ by 1 and in a column by 2 (mod 6), so the base has no
            // line of three either way.
            string[][] rows = Enumerable.Range(0, 8).Select(r => Enumerable.Range(0, 8).Select(x => "ABCDEF"[(x + 2 * r) % 6].ToString()).ToArray()).ToArray();
            foreach (string[] cell in cells.Split(' ').Select(cell => cell.Split(',')))
            {
                // Tokens are "x,y,cell" with y counted from the bottom, so the row index is 7 - y.
                rows[7 - int.Parse(cell[1])][int.Parse(cell[0])] = cell[2];
            }
            return rows.Select(row => string.Join(" ", row)).ToArray();
        }

        public static string[] Play(Game game, string level, params string[] commands)
        {
            // Chapters hold 35 levels: level 11 gives chapter 1, 251 gives chapter 8 and 315 gives
            // chapter 9.
            string chapter = "click ButtonSelectChapter" + ((int.Parse(level) - 1) / 35 + 1);
            // Splitting on "> show" leaves the navigation output in element 0.
            return game.Play(new[] { "click ButtonPlay", chapter, "click " + level, "wait 3" }.Concat(commands).ToArray()).Split("> show");
        }

        [Fact]
        public void ASwapThatMatchesClearsItsLineAndOneThatDoesNotSlidesBack()
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 25, 0, "\"LevelUnlocked\":10,", Rows);
                // The drag makes no match, so the items slide back and no swap is spent. The swap
                // that follows matches and takes the bar to 96% (24 of 25).
                string[] shows = Play(game, "11", "show", "drag 390 610 450 610", "wait 1", "show", "touch 150 250", "touch 210 250", "wait 3", "show");
                Assert.Equal(Game.Board(shows[1]), Game.Board(shows[2]));
                Assert.Contains("ProgressBarMoves 100%", shows[2]);
                Assert.Contains("ProgressBarMoves 96%", shows[3]);
                Assert.Matches("^[A-F]\\.\\.\\.$", Game.Board(shows[3])[0, 1]);
                Assert.NotEqual(Game.Board(shows[2]), Game.Board(shows[3]));
            }
        }

        [Fact]
        public void LockedItemsStayPutButMatchAndItemsFallPastHoles()
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 25, 0, "\"LevelUnlocked\":10,", Rows);
                // The first pair is refused with a spider sound and the board stays the same. The
                // second match breaks the block and the lock and leaves nothing selected.
                string[] shows = Play(game, "11", "show", "touch 330 490", "touch 390 490", "wait 1", "show", "touch 150 250", "touch 210 250", "wait 1.2", "show");
                Assert.Contains("Sound: Spider Block", shows[1]);
                Assert.Equal(Game.Board(shows[1]), Game.Board(shows[2]));
                Assert.Contains("Sound: Block Break\nSound: Lock Break", shows[2]);
                Assert.DoesNotContain("Selection (", shows[2]);
                string[,] board = Game.Board(shows[3]);
                Assert.Matches("^[A-F]\\.\\.\\.$", board[1, 1]);
                // The hole at 2,2 stays empty while 2,1 below it still holds an item.
                Assert.Equal("...H", board[2, 2]);
                Assert.Matches("^[A-F]\\.\\.\\.$", board[2, 1]);
            }
        }

        [Theory]
        [InlineData("ButtonWinContinue", "{\"Level012\"")]
        [InlineData("ButtonWinRestart", "{\"Level011\"")]
        [InlineData("ButtonWinQuit", "{}")]
        public void ClearingTheLastPropWinsThreeStarsAndOpensTheNextLevel(string button, string saved)
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 25, 0, "\"LevelUnlocked\":10,", WinRows);
                // The win panel's button decides what SavedGames holds: level 12, level 11 again,
                // or nothing.
                string[] shows = Play(game, "11", "touch 150 250", "touch 210 250", "wait 8", "show", "click " + button, "wait 3", "key Escape", "wait 1");
                Assert.Contains("PanelWin, Stars1, Stars2, Stars3, ButtonWinQuit", shows[1]);
                Assert.DoesNotContain("Warning", shows[1]);
                Assert.Contains("\"SavedGames\":" + saved, File.ReadAllText(game.SaveFile));
                // A new run shows three stars on level 11 and level 12 open.
                string levels = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "show");
                Assert.Contains("Label \"11\", Star 1, Star 2, Star 3\n    ButtonLevel(Clone), Label \"12\"\n", levels);
            }
        }

        [Fact]
        public void ClearingTheFirstFieldOfATwoFieldLevelBringsTheSecondFieldsProps()
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level009", 25, 0, "\"LevelUnlocked\":10,", WinRows);
                string[] shows = Play(game, "9", "touch 150 250", "touch 210 250", "wait 6", "show");
                // Level 9 has a second field, so clearing the first brings new props with a sound
                // instead of ending the level.
                Assert.Contains("Sound: PropRespawn", shows[0]);
                Assert.DoesNotContain("PanelOverlay", shows[1]);
                Assert.Equal("...H", Game.Board(shows[1])[6, 4]);
            }
        }

        [Theory]
        [InlineData("ButtonLoseRestart", "ProgressBarMoves 100%")]
        [InlineData("ButtonLoseQuit", "Panel, ButtonPlay")]
        public void UsingTheLastSwapWithPropsLeftLosesAndDropsTheSave(string button, string next)
        {
            using (Game game = new Game())
            {
                // With one swap left, a swap that leaves props on the board loses, and the saved
                // game is never left at zero swaps.
                game.SaveBoard("Level011", 1, 0, "\"LevelUnlocked\":10,", Rows);
                string[] shows = Play(game, "11", "touch 150 250", "touch 210 250", "wait 4", "show", "click " + button, "wait 3", "show");
                Assert.Contains("PanelLose, LabelLoseReason \"Out of mana!\", ButtonLoseRestart, ButtonLoseQuit", shows[1]);
                Assert.Contains(next, shows[2]);
                Assert.DoesNotContain("\"SwapLimit\":0", File.ReadAllText(game.SaveFile));
            }
        }

        [Theory]
        [InlineData("ButtonBegRateYes", "\"DisabledVote\":true,\"CastedVote\":true,\"LevelVote\":251")]
        [InlineData("ButtonBegRateNo", "\"DisabledVote\":false,\"CastedVote\":false,\"LevelVote\":251")]
        [InlineData("ButtonBegRateDisable", "\"DisabledVote\":true,\"CastedVote\":false,\"LevelVote\":251")]
        public void WinningPastLevelTwoHundredAsksToRate(string answer, string vote)
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level251", 25, 0, "\"LevelUnlocked\":250,", WinRows);
                // Level 251 is past 200, so Continue shows the rating panel. Only Yes opens the
                // store URL, and every answer stores LevelVote 251.
                string[] shows = Play(game, "251", "touch 150 250", "touch 210 250", "wait 8", "click ButtonWinContinue", "wait 1", "show", "click " + answer, "wait 3", "show");
                Assert.Contains("PanelBegRate, ButtonBegRateYes, ButtonBegRateNo, ButtonBegRateDisable", shows[1]);
                Assert.Equal(answer == "ButtonBegRateYes", shows[1].Contains("Open URL: market://"));
                Assert.Contains("ProgressBarMoves 100%", shows[2]);
                Assert.Contains(vote, File.ReadAllText(game.SaveFile));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AHintShowsAfterTenQuietSecondsOnlyWithHintsOnAndGoesWithASwapOrANewStart(bool hintsOn)
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 25, 0, "\"HintsOn\":" + hintsOn.ToString().ToLower() + ",\"LevelUnlocked\":10,", Layout("1,1,A 3,1,A 5,5,F 6,6,F 7,7,BB"));
                // The show waits add up from opening: 3 + 4 = 7 s shows no hint, and 3 + 4 + 4 =
                // 11 s shows the hint at 3,1 if hints are on. A swap and then a fresh start of the
                // level each leave no hint.
                string[] shows = Play(game, "11", "wait 4", "show", "wait 4", "show", "touch 390 550", "touch 330 550", "wait 1", "show",
                    "wait 11", "key Escape", "click ButtonPauseQuit", "click ButtonPlay", "click ButtonSelectChapter1", "click 11", "wait 3", "show");
                Assert.DoesNotContain("Hint (", shows[1]);
                Assert.Equal(hintsOn, shows[2].Contains("Hint (3,1)"));
                Assert.DoesNotContain("Hint (", shows[3] + shows[4]);
            }
        }

        [Fact]
        public void ABoardWithNoMoveIsReplacedKeepingItsBonuses()
        {
            using (Game game = new Game())
            {
                // This layout leaves no move, so the top row A B C D E F A B- must be replaced,
                // while the single horizontal bonus stays somewhere on the board.
                game.SaveBoard("Level011", 25, 0, "\"LevelUnlocked\":10,", Layout("2,2,.H 0,1,AB 7,7,B-"));
                string[] shows = Play(game, "11", "wait 5", "show");
                string[,] board = Game.Board(shows[1]);
                Assert.NotEqual("A... B... C... D... E... F... A... B-..", string.Join(" ", Enumerable.Range(0, 8).Select(x => board[x, 7])));
                Assert.Single(board.Cast<string>(), cell => cell[1] == '-');
            }
        }
    }
}
