/*
 * Starts the quiz: one FormMain on the UI thread for the whole session.
 */
using System;
using System.Windows.Forms;

namespace NorsaRo
{
    static class Program
    {
        /// <summary>
        /// The program's entry point.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
