/*
 * Checks bonus items: which run a swap makes into which bonus, what each bonus clears when it goes
 * off, how blasts set off other bonuses, and what the paid powers cost. Each case writes a saved
 * level with Game.SaveBoard from a PlayingTests.Layout board, opens that level through
 * PlayingTests.Play, and reads the board printed by the last show. The level is resumed from that
 * save, so the layout written here is the board being played.
 */
using System.Linq;
using Xunit;

namespace Alchemia.Tests
{
    public class BonusTests
    {
        /// <summary>
        /// Player JSON members written ahead of SavedGames; the trailing comma is needed because
        /// SaveBoard appends the SavedGames member straight after this text.
        /// </summary>
        private const string Open = "\"LevelUnlocked\":10,\"CompletedTutorials\":{\"TutorialSpider\":true,\"TutorialSpiderVictory\":true},";

        /// <summary>
        /// The first case traces as follows: base row y=1 reads A B C D E F A B, the overrides put
        /// A at 1,1 and 3,1, and base cell 2,2 is also A. Moving that A into 2,1 lines up A on 0..3
        /// and leaves "A-" at 2,1. The last two cases use the same layout, which gives "A*" on
        /// level 11 but "A-" on level 3.
        /// </summary>
        [Theory]
        [InlineData("11", "1,1,A 3,1,A", "150 250 150 310", 2, 1, "A-")]
        [InlineData("11", "1,0,A 1,1,A 1,3,A", "90 310 150 310", 1, 2, "A|")]
        [InlineData("11", "2,1,A 4,1,A 5,1,A 6,1,C 3,2,A 3,3,A", "150 250 210 250", 3, 1, "A+")]
        [InlineData("11", "1,1,A 3,1,A 4,1,A", "150 250 150 310", 2, 1, "A*")]
        [InlineData("3", "1,1,A 3,1,A 4,1,A", "150 250 150 310", 2, 1, "A-")]
        public void FourInALineAnLOrTAndFiveInALineMakeTheirBonus(string level, string cells, string swap, int x, int y, string bonus)
        {
            using (Game game = new Game())
            {
                // "Level0" plus the padded number gives "Level011" for "11" and "Level003" for
                // "3". The extra 7,7 block keeps a prop on the board after the match.
                game.SaveBoard("Level0" + level.PadLeft(2, '0'), 25, 0, Open, PlayingTests.Layout(cells + " 7,7,BB"));
                string[] touches = swap.Split(' ');
                // Index 0 of the split holds the output before the first show, so index 1 is the
                // board after the swap has settled.
                string[] shows = PlayingTests.Play(game, level, "touch " + touches[0] + " " + touches[1], "touch " + touches[2] + " " + touches[3], "wait 0.6", "show");
                // The whole four-character cell is compared: the group letter, then the bonus
                // mark, then two dots.
                Assert.Equal(bonus + "..", Game.Board(shows[1])[x, y]);
            }
        }

        /// <summary>
        /// A bonus at 1,1 is set off with blocks at 7,1 (its row), 1,7 (its column) and 0,0 (next
        /// to it diagonally). The case's x,y names the one block that must break; the other two
        /// must stay.
        /// </summary>
        [Theory]
        [InlineData("-", 7, 1)]
        [InlineData("|", 1, 7)]
        [InlineData("+", 0, 0)]
        public void ADestroyedBonusClearsItsRowColumnOrNineCellsWithTheirProps(string bonus, int x, int y)
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 25, 0, Open, PlayingTests.Layout("1,1,A" + bonus + " 7,1,BB 1,7,BB 0,0,CB"));
                string[] shows = PlayingTests.Play(game, "11", "touch 150 250", "touch 150 310", "wait 1", "show");
                // Sound order: the blast is heard before the block breaks.
                Assert.Contains("Sound: Blast\nSound: Block Break\n", shows[0]);
                string[,] board = Game.Board(shows[1]);
                // Exactly two of the three block cells must still end in B.
                Assert.Equal(2, new[] { board[7, 1], board[1, 7], board[0, 0] }.Count(cell => cell.EndsWith("B")));
                Assert.EndsWith(".", board[x, y]);
            }
        }

        [Fact]
        public void SwappingMagicColorClearsEveryItemOfTheOtherKind()
        {
            using (Game game = new Game())
            {
                // A magic item sits at 1,1 and a block holds an F item at 5,1. The case expects
                // that no magic mark is left anywhere and that the block at 5,1 has broken.
                game.SaveBoard("Level011", 25, 0, Open, PlayingTests.Layout("1,1,A* 5,1,FB 7,7,BB"));
                string[] shows = PlayingTests.Play(game, "11", "touch 90 250", "touch 90 310", "wait 3", "show");
                Assert.Contains("Sound: Blast\nSound: Block Break\n", shows[0]);
                string[,] board = Game.Board(shows[1]);
                Assert.DoesNotContain(board.Cast<string>(), cell => cell[1] == '*');
                Assert.EndsWith(".", board[5, 1]);
            }
        }

        [Fact]
        public void BonusesReachedByABlastGoOffInTurnAndARunHoldingABonusMakesNone()
        {
            using (Game game = new Game())
            {
                // A horizontal bonus at 1,1 sits in the run made on row 1, and a vertical bonus
                // waits at 6,1 under a block at 6,7. The horizontal blast reaches 6,1, whose
                // column blast clears 6,7 while 7,7 stays. The four A on 0..3 include the bonus,
                // so no new bonus is left on the board.
                game.SaveBoard("Level011", 25, 0, Open, PlayingTests.Layout("1,1,A- 3,1,A 6,1,A| 6,7,AB 7,7,BB"));
                string[] shows = PlayingTests.Play(game, "11", "touch 150 250", "touch 150 310", "wait 1.3", "show");
                string[,] board = Game.Board(shows[1]);
                Assert.EndsWith(".", board[6, 7]);
                Assert.EndsWith("B", board[7, 7]);
                Assert.DoesNotContain(board.Cast<string>(), cell => cell[1] != '.');
            }
        }

        /// <summary>
        /// From 500 coins, the costs are 120 for nine cells, 150 for horizontal and 180 for
        /// vertical. With 179 coins the vertical power is refused and the coins stay the same.
        /// </summary>
        [Theory]
        [InlineData(500, "ButtonPowerNineCells", "380")]
        [InlineData(500, "ButtonPowerHorizontal", "350")]
        [InlineData(500, "ButtonPowerVertical", "320")]
        [InlineData(179, "ButtonPowerVertical", "179")]
        public void APowerSpendsItsCoinsOnThreeBlastsOrDoesNothingWithoutThem(int coins, string power, string left)
        {
            using (Game game = new Game())
            {
                game.SaveBoard("Level011", 25, 0, Open + "\"Coins\":" + coins + ",", PlayingTests.Rows);
                string[] shows = PlayingTests.Play(game, "11", "click " + power, "wait 1", "show");
                Assert.Contains("LabelCoins \"" + left + "\"", shows[1]);
                // Split gives one part more than there are blasts: 4 parts means three blasts, and
                // 1 part means none.
                Assert.Equal(coins == 500 ? 4 : 1, shows[0].Split("Sound: Blast").Length);
            }
        }
    }
}
