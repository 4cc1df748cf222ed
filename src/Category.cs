/*
 * A named group of questions; one category fills one board row.
 */
using System.Collections.Generic;

namespace NorsaRo
{
    public class Category
    {
        public string Name;
        public List<Question> Questions = new List<Question>();
        /// <summary>
        /// Set once the category has been dealt, so later sheets skip it.
        /// </summary>
        public bool Used;
    }
}
