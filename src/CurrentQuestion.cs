/*
 * The question that is open: where it lies on the board, which answer sits in each slot A to D,
 * which slots were chosen and its picture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NorsaRo
{
    public class CurrentQuestion
    {
        /// <summary>
        /// AnswerIndices value of a slot whose answer the fifty-fifty removed.
        /// </summary>
        const int HIDDEN_ANSWER = -3;

        public int CategoryIndex;
        public int QuestionIndex;
        public Question Question;
        /// <summary>
        /// Set once a correct answer has been chosen.
        /// </summary>
        public bool Answered;
        public bool[] AnswerVisited = new bool[4];
        /// <summary>
        /// Per slot: -1 the correct answer, -2 the joke answer, 0 or more an index into
        /// Question.WrongAnswers, HIDDEN_ANSWER removed.
        /// </summary>
        public int[] AnswerIndices = new int[4];
        public Image Image;
        public Size ImageSize;

        public string GetAnswerText(int Index)
        {
            switch (AnswerIndices[Index])
            {
                case -1:
                    return Question.CorrectAnswer;
                case -2:
                    return Question.JokeAnswer;
                case HIDDEN_ANSWER:
                    return string.Empty;
                default:
                    return Question.WrongAnswers[AnswerIndices[Index]];
            }
        }
        public bool IsAnswerCorrect(int Index)
        {
            return AnswerIndices[Index] == -1;
        }
        /// <summary>
        /// The fifty-fifty applies once per question.
        /// </summary>
        public bool CanDoKoloPolNaPol()
        {
            return Array.IndexOf(AnswerIndices, HIDDEN_ANSWER) < 0;
        }
        /// <summary>
        /// Hides two of the three incorrect slots at random, leaving the correct answer and one
        /// other.
        /// </summary>
        public void KoloPolNaPol()
        {
            Random rand = new Random();
            List<int> incorrect = new List<int>();

            for (int i = 0; i < 4; ++i)
                if (!IsAnswerCorrect(i))
                    incorrect.Add(i);

            for (int i = 0; i < 2; ++i)
            {
                int r = rand.Next(incorrect.Count);

                AnswerIndices[incorrect[r]] = HIDDEN_ANSWER;
                incorrect.RemoveAt(r);
            }
        }
    }
}
