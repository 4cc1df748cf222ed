/*
 * One player of the quiz: the name from name entry, the points and the two lifelines of the
 * current sheet.
 */
namespace NorsaRo
{
    public class Participant
    {
        public string Name;
        public uint Points;
        /// <summary>
        /// Fifty-fifty spent on this sheet.
        /// </summary>
        public bool RescueHalfUsed;
        /// <summary>
        /// Ask the audience spent on this sheet.
        /// </summary>
        public bool RescueAskUsed;

        public Participant(string Name)
        {
            this.Name = Name;
        }
    }
}
