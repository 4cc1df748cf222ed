/*
 * The question view: opening, answering, confirming or leaving, the lifelines and the picture.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NorsaRo.Tests
{
    /// <summary>
    /// Drives the open question. OpenQuestion deals five categories to Ann and Bob, then holds the
    /// mouse on row 0, column 2. Keys.A + slot picks slot A to D, H is the fifty-fifty, P asks the
    /// audience, Enter or Space confirms and Escape leaves. CorrectSlot finds the slot whose
    /// AnswerIndices value is -1, so tests work whatever the shuffle produced.
    /// </summary>
    public class QuestionTests : QuizDriver
    {
        [Fact]
        public void HeldClickOpensOnlyAnUnvisitedCell()
        {
            WriteData(5);
            Start("Ann");
            // Marks the cell visited directly, so holding on it must not open it.
            Board.QuestionsVisited[1, 1] = true;

            HoldMouse(1, 1);
            Assert.Equal("QUESTIONS", State);

            HoldMouse(3, 4);
            Assert.Equal("QUESTION", State);
            Assert.Equal(3, Current.CategoryIndex);
            Assert.Equal(4, Current.QuestionIndex);
            Assert.Same(Board.Questions[3, 4], Current.Question);
        }

        [Fact]
        public void WrongAnswersAreMarkedAndOnlyTheCorrectOneAnswers()
        {
            OpenQuestion();
            // (slot + 1) % 4 is always some other slot, wrapping D to A. For example, correct slot
            // 3 gives wrong slot 0.
            int wrong = (CorrectSlot() + 1) % 4;

            Hold(Keys.A + wrong);
            Assert.True(Current.AnswerVisited[wrong]);
            Assert.False(Current.Answered);

            Hold(Keys.A + CorrectSlot());
            Assert.True(Current.Answered);
            // WriteData gives every question the correct answer "right".
            Assert.Equal("right", Current.GetAnswerText(CorrectSlot()));
        }

        [Fact]
        public void ShuffledJokeAnswerTakesSlotD()
        {
            OpenQuestion("<JokeAnswer>joke</JokeAnswer><ShuffleAnswers>true</ShuffleAnswers>");

            Assert.Equal("joke", Current.GetAnswerText(3));
            Assert.InRange(CorrectSlot(), 0, 2);
            // The joke answer takes slot D and the correct answer one of A to C. The two remaining
            // slots hold two different wrong answers, and the third wrong answer goes unshown.
            Assert.Equal(2, Current.AnswerIndices.Where(i => i >= 0).Distinct().Count());
        }

        [Fact]
        public void UnshuffledAnswersFollowTheirOrdinals()
        {
            OpenQuestion("<ShuffleAnswers>false</ShuffleAnswers><CorrectAnswerOrdinal>2</CorrectAnswerOrdinal>"
                + "<WrongAnswerOrdinals><unsignedInt>3</unsignedInt><unsignedInt>0</unsignedInt><unsignedInt>1</unsignedInt></WrongAnswerOrdinals>");

            // Wrong answer 0 goes to slot 3, wrong 1 to slot 0 and wrong 2 to slot 1, with the
            // correct answer in slot 2. That gives slot values 1, 2, -1, 0.
            Assert.Equal(new[] { 1, 2, -1, 0 }, Current.AnswerIndices);
        }

        [Fact]
        public void ConfirmScoresColumnPlusOneOnlyWhenAnswered()
        {
            OpenQuestion();
            Hold(Keys.A + CorrectSlot());
            Hold(Keys.Enter);

            Assert.Equal("QUESTIONS", State);
            // Column 2 is worth 3 points.
            Assert.Equal(3u, Player(0).Points);
            Assert.True(Board.QuestionsVisited[0, 2]);

            HoldMouse(0, 4);
            // A wrong answer confirmed with Space still marks the cell but adds nothing, so points
            // stay 3.
            Hold(Keys.A + (CorrectSlot() + 1) % 4);
            Hold(Keys.Space);
            Assert.Equal(3u, Player(0).Points);
            Assert.True(Board.QuestionsVisited[0, 4]);
        }

        [Fact]
        public void EscapeLeavesWithoutMarkingTheCell()
        {
            OpenQuestion();
            Hold(Keys.A + CorrectSlot());
            // Escape discards even a correct answer: no points, and the cell stays open.
            Hold(Keys.Escape);

            Assert.Equal("QUESTIONS", State);
            Assert.False(Board.QuestionsVisited[0, 2]);
            Assert.Equal(0u, Player(0).Points);
        }

        [Fact]
        public void FiftyFiftyHidesTwoIncorrectAnswersOncePerQuestion()
        {
            OpenQuestion("<JokeAnswer>joke</JokeAnswer><ShuffleAnswers>true</ShuffleAnswers>");
            Hold(Keys.H);

            Assert.True(Player(0).RescueHalfUsed);
            // Exactly two slots are blanked, and the correct slot still shows its text.
            Assert.Equal(2, Enumerable.Range(0, 4).Count(i => Current.GetAnswerText(i) == string.Empty));
            Assert.Equal("right", Current.GetAnswerText(CorrectSlot()));
            Hold(Keys.A + Enumerable.Range(0, 4).First(i => Current.GetAnswerText(i) == string.Empty));
            // A hidden slot is never the correct one, so choosing it does not answer.
            Assert.False(Current.Answered);

            KeyDown(Keys.Right);
            // Bob is now active. A hidden slot already exists, so CanDoKoloPolNaPol refuses and
            // his lifeline stays unspent.
            Hold(Keys.H);
            Assert.False(Player(1).RescueHalfUsed);
        }

        [Fact]
        public void AskTheAudienceSpendsTheLifeline()
        {
            OpenQuestion();
            Hold(Keys.P);

            Assert.True(Player(0).RescueAskUsed);
            // Only the active player's lifeline is spent.
            Assert.False(Player(1).RescueAskUsed);
        }

        [Fact]
        public void QuestionPictureIsLoadedFromImages()
        {
            using (Bitmap b = new Bitmap(30, 20))
                b.Save(Path.Combine("Images", "pic.png"));
            OpenQuestion("<ShuffleAnswers>true</ShuffleAnswers><ImageFileName>pic.png</ImageFileName>");

            Assert.NotNull(Current.Image);
            // ImageSize holds the picture's pixel size, 30 by 20.
            Assert.Equal(new Size(30, 20), Current.ImageSize);
        }
    }
}
