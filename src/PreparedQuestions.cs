/*
 * One board: five categories in rows, five questions each in columns of rising points, and which
 * cells have been confirmed.
 */
namespace NorsaRo
{
    public class PreparedQuestions
    {
        public Category[] Categories = new Category[5];
        /// <summary>
        /// Indexed [row, column]; column j is worth j + 1 points.
        /// </summary>
        public Question[,] Questions = new Question[5, 5];
        public bool[,] QuestionsVisited = new bool[5, 5];
    }
}
