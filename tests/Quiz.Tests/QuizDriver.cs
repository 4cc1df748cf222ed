/*
 * Base of the tests: a FormMain made and shown as Program makes it, in a folder of its own that is
 * the current directory, driven through its own private handlers by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorsaRo.Tests
{
    public abstract class QuizDriver : IDisposable
    {
        protected FormMain m_Form;
        string m_Folder;

        protected QuizDriver()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "quiz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(m_Folder, "Images"));
            Environment.CurrentDirectory = m_Folder;

            m_Form = new FormMain();
            m_Form.Show();
        }
        public void Dispose()
        {
            m_Form.Dispose();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(m_Folder, true);
        }
        /// <summary>
        /// Writes Data.xml with categories "Cat 0" and on, each with five questions whose
        /// Difficulty falls from 5 to 1 in file order. Extra goes into every question.
        /// </summary>
        protected void WriteData(int CategoryCount, string Extra = "<ShuffleAnswers>true</ShuffleAnswers>")
        {
            StringBuilder xml = new StringBuilder("<Data><Categories>");

            for (int c = 0; c < CategoryCount; ++c)
            {
                xml.Append("<Category><Name>Cat " + c + "</Name><Questions>");

                for (int q = 0; q < 5; ++q)
                {
                    xml.Append("<Question><Text>C" + c + " Q" + q + "</Text><CorrectAnswer>right</CorrectAnswer>"
                        + "<WrongAnswers><string>w0</string><string>w1</string><string>w2</string></WrongAnswers>"
                        + Extra + "<Difficulty>" + (5 - q) + "</Difficulty></Question>");
                }
                xml.Append("</Questions></Category>");
            }
            xml.Append("</Categories></Data>");
            File.WriteAllText("Data.xml", xml.ToString());
        }
        protected object Get(string Name)
        {
            return typeof(FormMain).GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Form);
        }
        protected object Call(string Name, params object[] Args)
        {
            return typeof(FormMain).GetMethod(Name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_Form, Args);
        }
        protected string State
        {
            get { return Get("m_State").ToString(); }
        }
        protected Participant Player(int Index)
        {
            return ((List<Participant>)Get("m_Participants"))[Index];
        }
        protected PreparedQuestions Board
        {
            get { return (PreparedQuestions)Get("m_PreparedQuestions"); }
        }
        protected CurrentQuestion Current
        {
            get { return (CurrentQuestion)Get("m_CurrentQuestion"); }
        }
        /// <summary>
        /// Types the lines into the name box and presses OK.
        /// </summary>
        protected void Start(params string[] Names)
        {
            ((TextBox)Get("NamesTextBox")).Lines = Names;
            Call("NamesOkButton_Click", null, EventArgs.Empty);
        }
        protected void KeyDown(Keys Key)
        {
            Call("FormMain_KeyDown", null, new KeyEventArgs(Key));
        }
        /// <summary>
        /// Lets the timer tick as if the hold began KEY_TIME and more ago.
        /// </summary>
        protected void TickAfterKeyTime()
        {
            typeof(FormMain).GetField("m_CurrentKeyStartTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_Form, DateTime.Now.AddSeconds(-1));
            Call("CurrentKeyTimer_Tick", null, EventArgs.Empty);
        }
        protected void Hold(Keys Key)
        {
            KeyDown(Key);
            TickAfterKeyTime();
        }
        /// <summary>
        /// Holds the mouse on the centre of a board cell.
        /// </summary>
        protected void HoldMouse(int Row, int Column)
        {
            int x = (int)((float[])Get("m_QuestionX"))[Column];
            int y = (int)((float[])Get("m_QuestionY"))[Row];

            Call("FormMain_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            TickAfterKeyTime();
        }
        /// <summary>
        /// Starts one player on five categories and opens the question in row 0, column 2.
        /// </summary>
        protected void OpenQuestion(string Extra = "<ShuffleAnswers>true</ShuffleAnswers>")
        {
            WriteData(5, Extra);
            Start("Ann", "Bob");
            HoldMouse(0, 2);
            Assert.Equal("QUESTION", State);
        }
        protected int CorrectSlot()
        {
            return Array.IndexOf(Current.AnswerIndices, -1);
        }
    }
}
