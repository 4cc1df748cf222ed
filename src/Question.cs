/*
 * One question with its answers. Questions sort by Difficulty, so a board row runs from the
 * easiest to the hardest.
 */
using System;
using System.Collections.Generic;

namespace NorsaRo
{
    public class Question : IComparable<Question>
    {
        public string Text;
        public string CorrectAnswer;
        public List<string> WrongAnswers = new List<string>();
        /// <summary>
        /// Optional; shuffled, it always takes slot D.
        /// </summary>
        public string JokeAnswer;
        /// <summary>
        /// When false, the ordinals below place each answer in slots 0 to 3 (A to D).
        /// </summary>
        public bool ShuffleAnswers;
        public uint CorrectAnswerOrdinal;
        public uint JokeAnswerOrdinal;
        public List<uint> WrongAnswerOrdinals = new List<uint>();
        /// <summary>
        /// Optional file name in the Images folder.
        /// </summary>
        public string ImageFileName;
        public int Difficulty;

        public int CompareTo(Question Other)
        {
            return Difficulty.CompareTo(Other.Difficulty);
        }
    }
}
