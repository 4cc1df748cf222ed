/*
 * Dealing boards from Data.xml: the first sheet and the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NorsaRo.Tests
{
    /// <summary>
    /// Checks how boards are dealt from a Data.xml written into the test folder. Start drives name
    /// entry through the form's private handlers by reflection. WriteData gives each category's
    /// questions Difficulty 5 down to 1 in file order, so a row that reads 1 to 5 shows it was
    /// sorted.
    /// </summary>
    public class BoardTests : QuizDriver
    {
        [Fact]
        public void FirstBoardHasFiveCategoriesSortedByDifficulty()
        {
            // Six categories, so five must be chosen and one left unused.
            WriteData(6);
            Start("Ann");

            Assert.Equal(5, Board.Categories.Distinct().Count());
            for (int i = 0; i < 5; ++i)
            {
                Assert.True(Board.Categories[i].Used);
                for (int j = 0; j < 5; ++j)
                {
                    // Column j holds difficulty j + 1 only if the row was sorted ascending by
                    // Question.CompareTo.
                    Assert.Equal(j + 1, Board.Questions[i, j].Difficulty);
                    Assert.Contains(Board.Questions[i, j], Board.Categories[i].Questions);
                }
            }
        }

        [Fact]
        public void FewerThanFiveCategoriesStopTheStart()
        {
            WriteData(4);

            // Invoke wraps the exception in TargetInvocationException, so the message is read from
            // InnerException.
            Exception e = Assert.Throws<TargetInvocationException>(() => Start("Ann"));
            Assert.Equal("Too few unused categories.", e.InnerException.Message);
            Assert.Equal("ENTERING_NAMES", State);
        }

        [Fact]
        public void NextSheetDealsUnusedCategoriesAndRestoresLifelines()
        {
            // Ten categories are enough for two sheets of five with no category shared.
            WriteData(10);
            Start("Ann", "Bob");
            Category[] first = Board.Categories.ToArray();
            KeyDown(Keys.Up);
            Player(0).RescueHalfUsed = true;
            Player(1).RescueAskUsed = true;

            // Keys.Next is Page Down, which deals the next sheet.
            Hold(Keys.Next);

            Assert.Equal(5, Board.Categories.Distinct().Count());
            Assert.Empty(Board.Categories.Intersect(first));
            Assert.Equal(1u, Player(0).Points);
            Assert.False(Player(0).RescueHalfUsed || Player(1).RescueAskUsed);
        }

        [Fact]
        public void ShippedDataDealsABoardAndItsPicturesExist()
        {
            // Data.Load reads Data.xml from the current directory, so the shipped file is copied
            // from the output folder into the temp folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data.xml"), "Data.xml");
            Start("Ann");

            Assert.Equal(5, Board.Categories.Distinct().Count());
            // Pictures are looked up in the output folder's Images.
            foreach (Question q in Data.Instance.Categories.SelectMany(c => c.Questions).Where(q => q.ImageFileName != null))
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", q.ImageFileName)));
        }
    }
}
