/*
 * Walks the tutorial levels. Level 1 teaches the move and then the block, refuses other swaps
 * while a lesson is up, and saves its completion so it never shows again. Levels 2–5 and 8 each
 * show their own lesson text, and level 5 makes its power free once and refuses swaps until it is
 * used.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Alchemia.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void LevelOneTeachesTheMoveThenTheBlockAndNeverComesBack()
        {
            using (Game game = new Game())
            {
                // The first pair is not the one the tutorial points at, so the board stays the
                // same. The second pair is, and that brings on the block lesson, which a touch at
                // its selection ends.
                string[] shows = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click 1", "wait 12", "show", "touch 210 370", "touch 270 370",
                    "wait 1", "show", "touch 210 370", "touch 150 370", "wait 3", "show", "touch 270 310", "wait 3", "show", "key Escape").Split("> show");
                Assert.Contains("TutorialRoot, Sprite moving (210,370) - (150,370), Arrow, Label \"Swap two neighbours to make a line of three.\"\nSelection (3,3)\n", shows[1]);
                Assert.DoesNotContain("Hint (", shows[1]);
                Assert.Equal(Game.Board(shows[1]), Game.Board(shows[2]));
                Assert.Contains("TutorialRoot, Arrow, Label \"Match over a block to clear it.\"\nSelection (5,2)\n", shows[3]);
                Assert.DoesNotContain("Tutorial", shows[4]);
                Assert.EndsWith(".", Game.Board(shows[4])[5, 2]);
                // Both lessons are saved as completed, so a new run of level 1 shows no tutorial.
                Assert.Contains("\"CompletedTutorials\":{\"TutorialMove\":true,\"TutorialMixMatch\":true}", File.ReadAllText(game.SaveFile));

                string again = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click 1", "wait 4", "show");
                Assert.DoesNotContain("Tutorial", again.Substring(again.LastIndexOf("> show")));
            }
        }

        [Theory]
        [InlineData(2, "210 370 150 370", "Locked items can't move but still match.", "Match the last locked item to win.")]
        [InlineData(3, "390 550 450 550", "A spider holds its item in place. Match it to chase the spider away.", "Clear the last spider to win.")]
        [InlineData(4, "210 430 210 370", "Line up four to make a bonus item.", "Stones fall apart when their item is matched.")]
        public void EachTutorialLevelTeachesItsSwapOnItsOwnBoard(int level, string swap, string first, string next)
        {
            using (Game game = new Game())
            {
                // LevelUnlocked of level - 1 is enough to open the given level.
                game.Save("{\"Player\":{\"LevelUnlocked\":" + (level - 1) + "}}");
                string[] touches = swap.Split(' ');
                string[] shows = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click " + level, "wait 4", "show",
                    "touch " + touches[0] + " " + touches[1], "touch " + touches[2] + " " + touches[3], "wait 2", "show").Split("> show");
                Assert.Contains("Label \"" + first + "\"", shows[1]);
                Assert.Contains("Label \"" + next + "\"", shows[2]);
                // Only level 4's swap lines up four, leaving a horizontal or vertical bonus.
                Assert.Equal(level == 4, Game.Board(shows[2]).Cast<string>().Any(cell => cell[1] == '-' || cell[1] == '|'));
            }
        }

        [Fact]
        public void LevelEightShowsThatHolesStayEmpty()
        {
            using (Game game = new Game())
            {
                game.Save("{\"Player\":{\"LevelUnlocked\":7}}");
                string shown = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click 8", "wait 4", "show");
                Assert.Contains("Label \"Holes stay empty: items fall past them.\"", shown);
            }
        }

        [Fact]
        public void APowerTutorialRefusesSwapsUntilItsPowerIsUsedFreeOnce()
        {
            using (Game game = new Game())
            {
                game.Save("{\"Player\":{\"LevelUnlocked\":4}}");
                // The drag is refused while the power lesson is up. The first use of the
                // nine-cells power costs nothing (500 stays), and the second costs 120.
                string[] shows = game.Play("click ButtonPlay", "click ButtonSelectChapter1", "click 5", "wait 4", "show", "drag 30 190 90 190",
                    "wait 1", "show", "click ButtonPowerNineCells", "wait 3", "show", "click ButtonPowerNineCells", "wait 1", "show").Split("> show");
                Assert.Contains("TutorialNineCells\n", shows[1]);
                Assert.Equal(Game.Board(shows[1]), Game.Board(shows[2]));
                Assert.DoesNotContain("Tutorial", shows[3]);
                Assert.Contains("LabelCoins \"500\"", shows[3]);
                Assert.Contains("LabelCoins \"380\"", shows[4]);
            }
        }
    }
}
