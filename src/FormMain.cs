/*
 * Runs the whole quiz on one double-buffered form through three states: name entry, the category
 * board and a single open question. Confirming the names loads the shared Data.Instance and deals
 * a board of five random unused categories with five questions each, sorted within each category.
 * Every frame is painted by hand from layout values that RecreateRes derives from the window size,
 * and mouse hit tests reuse those same values. Keys other than the arrows, and mouse presses, do
 * not act at once. They must be held for KEY_TIME while a 30 ms timer repaints a fade, and only
 * then reach OnKeyPressed or OnMouseClicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Resources;

namespace NorsaRo
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Drives both painting and which keys are accepted. It starts in name entry, where neither
        /// paint branch runs and the names panel covers the form.
        /// </summary>
        STATE m_State = STATE.ENTERING_NAMES;
        /// <summary>
        /// Filled only by NamesOkButton_Click with one to ten entries. Its count also sets the
        /// width of each player's status column.
        /// </summary>
        List<Participant> m_Participants = new List<Participant>();
        /// <summary>
        /// Index into m_Participants of the player who answers, gets points and spends lifelines.
        /// The arrow and digit keys only ever set it inside the list's range.
        /// </summary>
        int m_ActiveParticipantIndex;
        /// <summary>
        /// The current board, replaced by PrepareQuestions for each sheet.
        /// </summary>
        PreparedQuestions m_PreparedQuestions;
        /// <summary>
        /// Non-null only in the QUESTION state, since BackToQuestions sets it back to null.
        /// </summary>
        CurrentQuestion m_CurrentQuestion;
        /// <summary>
        /// Key being held toward activation. Keys.None means no key hold, and a pending mouse press
        /// in m_CurrentClickX/Y may be timing instead.
        /// </summary>
        Keys m_CurrentKey = Keys.None;
        /// <summary>
        /// -1 in both coordinates means no mouse press is being held.
        /// </summary>
        int m_CurrentClickX = -1;
        int m_CurrentClickY = -1;
        /// <summary>
        /// Moment the current key or mouse hold began; every fade and the activation test measure
        /// from it.
        /// </summary>
        DateTime m_CurrentKeyStartTime;
        /// <summary>
        /// How long a key or mouse button must be held before it acts.
        /// </summary>
        TimeSpan KEY_TIME = TimeSpan.FromSeconds(.7);

        Brush m_InactiveBrush, m_ActiveBrush, m_GrayBrush;
        /// <summary>
        /// Ten grays from black to white used to fade the held item. The form background is white,
        /// so the item fades into it.
        /// </summary>
        Brush[] m_ActivatingBrushes;
        StringFormat m_CenterTopStringFormat;
        StringFormat m_LeftMiddleStringFormat;
        StringFormat m_CenterMiddleStringFormat;
        /// <summary>
        /// Lifeline icons loaded from embedded resources; each is drawn for a player only while
        /// that lifeline is unused.
        /// </summary>
        Image m_KoloPolNaPol, m_KoloPytanieDoPublicznosci;

        /// <summary>
        /// Pixel font sizes recomputed from the form height in RecreateRes; the status band height
        /// is derived from them.
        /// </summary>
        float m_FontSize1, m_FontSize2;
        Font m_Font1, m_Font2;
        float m_LineWidth, m_Space;
        Pen m_WhitePen, m_InactivePen, m_ActivePen, m_GrayPen;
        /// <summary>
        /// Half width and half height of one board cell.
        /// </summary>
        float m_QuestionPointsHalfCX, m_QuestionPointsHalfCY;
        /// <summary>
        /// Centre x of each of the five board columns and centre y of each of the five rows. The
        /// first row centre also places the question text.
        /// </summary>
        float[] m_QuestionX = new float[5];
        float[] m_QuestionY = new float[5];
        /// <summary>
        /// Letters shown before the answers in slots 0 to 3, matching the keys A to D.
        /// </summary>
        static char[] ANSWER_IDS = {'A', 'B', 'C', 'D'};

        public FormMain()
        {
            // The brushes come before InitializeComponent, since its layout may auto-scale the
            // form and raise Resize, whose RecreateRes makes pens from them.
            m_InactiveBrush = new SolidBrush(Color.Black);
            m_ActiveBrush = new SolidBrush(Color.Blue);
            m_GrayBrush = new SolidBrush(Color.Silver);

            InitializeComponent();

            // The designer leaves the panel hidden; it is shown here so the form opens on name
            // entry.
            NamesPanel.Visible = true;

            // Each i gets gray level 255*i/9, so index 0 is black, index 4 is 113 and index 9 is
            // white.
            m_ActivatingBrushes = new Brush[10];
            {
                int c;

                for (int i = 0; i < m_ActivatingBrushes.Length; ++i)
                {
                    c = (255 * i) / (m_ActivatingBrushes.Length - 1);

                    m_ActivatingBrushes[i] = new SolidBrush(Color.FromArgb(c, c, c));
                }
            }
            m_CenterTopStringFormat = new StringFormat();
            m_CenterTopStringFormat.Alignment = StringAlignment.Center;
            m_CenterTopStringFormat.LineAlignment = StringAlignment.Near;
            m_LeftMiddleStringFormat = new StringFormat();
            m_LeftMiddleStringFormat.Alignment = StringAlignment.Near;
            m_LeftMiddleStringFormat.LineAlignment = StringAlignment.Center;
            m_CenterMiddleStringFormat = new StringFormat();
            m_CenterMiddleStringFormat.Alignment = StringAlignment.Center;
            m_CenterMiddleStringFormat.LineAlignment = StringAlignment.Center;
            {
                Assembly A = Assembly.GetExecutingAssembly();

                m_KoloPolNaPol = Image.FromStream(A.GetManifestResourceStream("NorsaRo.res.Kolo_PolNaPol.bmp"));
                m_KoloPytanieDoPublicznosci = Image.FromStream(A.GetManifestResourceStream("NorsaRo.res.Kolo_PytanieDoPublicznosci.bmp"));
            }
            // Layout values must exist before the first paint, which can come before any Resize
            // event.
            RecreateRes();
        }

        private void NamesOkButton_Click(object sender, EventArgs e)
        {
            // A fresh list on each press, so a rejected attempt leaves no partial entries behind.
            m_Participants = new List<Participant>();
            {
                string name;

                foreach(string n in NamesTextBox.Lines)
                {
                    // Surrounding whitespace is dropped and blank lines are skipped, so the lines
                    // "  Ann  ", "" and "Bob" yield two players.
                    name = n.Trim();

                    if(name.Length > 0)
                        m_Participants.Add(new Participant(name));
                }
            }
            if (m_Participants.Count == 0)
            {
                ShowError("No participants entered.");
                return;
            }
            // Ten is the most the digit keys can pick: 1 to 9 select players 0 to 8 and 0 selects
            // player 9.
            if (m_Participants.Count > 10)
            {
                ShowError("Too many participants.");
                return;
            }
            // Data is loaded only after the names are valid, and PrepareQuestions throws if it
            // holds fewer than five unused categories.
            Data.Instance = new Data();
            Data.Instance.Load();

            PrepareQuestions();
            // Hiding the panel can paint at once, so the board must be dealt by then.
            m_State = STATE.QUESTIONS;
            NamesPanel.Visible = false;
            // Under Mono the hidden OK button keeps the focus, and wins it back after a message
            // box, taking Enter and Space for itself; so the panel leaves the form, which takes
            // the focus.
            Controls.Remove(NamesPanel);
            Focus();
            Refresh();
        }
        private void ShowError(string Msg)
        {
            MessageBox.Show(this, Msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Deals five distinct unused categories into board rows 0 to 4 in random order.
        /// PrepareCategory marks each chosen category used, so later sheets never repeat it.
        /// </summary>
        private void PrepareQuestions()
        {
            m_PreparedQuestions = new PreparedQuestions();

            Random rand = new Random();
            List<int> unusedCats = new List<int>();

            for (int i = 0; i < Data.Instance.Categories.Count; ++i)
                if (!Data.Instance.Categories[i].Used)
                    unusedCats.Add(i);

            // At game start this exception propagates out of the button handler. PrepareNextSheet
            // counts first, so later sheets show an error instead.
            if (unusedCats.Count < 5)
                throw new Exception("Too few unused categories.");

            for (int i = 0; i < 5; ++i)
            {
                // When one candidate remains it is taken directly. This happens only on the last
                // row when exactly five were unused, and gives the same result as a random pick.
                if (unusedCats.Count == 1)
                {
                    PrepareCategory(i, Data.Instance.Categories[unusedCats[0]], rand);
                    continue;
                }
                {
                    int r = rand.Next(unusedCats.Count);

                    PrepareCategory(i, Data.Instance.Categories[unusedCats[r]], rand);
                    unusedCats.RemoveAt(r);
                }
            }
        }
        /// <summary>
        /// Picks five questions of Cat for row CatIndex, sorts them with Question's own comparison
        /// and clears the row's visited flags. Column j then holds the j-th smallest question, and
        /// j+1 is the points ConfirmQuestion awards for it.
        /// </summary>
        private void PrepareCategory(int CatIndex, Category Cat, Random rand)
        {
            Cat.Used = true;
            m_PreparedQuestions.Categories[CatIndex] = Cat;

            List<int> unusedQs = new List<int>();

            for (int i = 0; i < Cat.Questions.Count; ++i)
                unusedQs.Add(i);

            List<Question> qPool = new List<Question>();

            for (int i = 0; i < 5; ++i)
            {
                // The last remaining question is added without being removed. A category with
                // fewer than five questions therefore fills its remaining columns with that same
                // question.
                if (unusedQs.Count == 1)
                {
                    qPool.Add(Cat.Questions[unusedQs[0]]);
                    continue;
                }
                {
                    int r = rand.Next(unusedQs.Count);

                    qPool.Add(Cat.Questions[unusedQs[r]]);
                    unusedQs.RemoveAt(r);
                }
            }
            qPool.Sort();

            for (int i = 0; i < 5; ++i)
            {
                m_PreparedQuestions.Questions[CatIndex, i] = qPool[i];
                m_PreparedQuestions.QuestionsVisited[CatIndex, i] = false;
            }
        }
        /// <summary>
        /// Fonts, pens and cell positions all scale with the window, so they are rebuilt before the
        /// repaint.
        /// </summary>
        private void FormMain_Resize(object sender, EventArgs e)
        {
            RecreateRes();

            Refresh();
        }
        private void RecreateRes()
        {
            m_FontSize1 = Height / 20f;
            m_FontSize2 = Height / 30f;
            // Resizing rebuilds these many times, so the old ones are released first.
            m_Font1?.Dispose();
            m_Font2?.Dispose();
            m_Font1 = new Font("Arial", m_FontSize1, FontStyle.Bold, GraphicsUnit.Pixel);
            m_Font2 = new Font("Arial", m_FontSize2, FontStyle.Bold, GraphicsUnit.Pixel);

            m_LineWidth = ClientRectangle.Height / 150f;
            m_Space = ClientRectangle.Height / 100f;

            m_WhitePen?.Dispose();
            m_InactivePen?.Dispose();
            m_ActivePen?.Dispose();
            m_GrayPen?.Dispose();
            m_WhitePen = new Pen(Color.White, m_LineWidth);
            m_InactivePen = new Pen(m_InactiveBrush, m_LineWidth);
            m_ActivePen = new Pen(m_ActiveBrush, m_LineWidth);
            m_GrayPen = new Pen(Color.Silver, m_LineWidth);

            // Height of the player status band at the top, holding names, points and five spacing
            // gaps; the board fills the rest.
            float statusH = (5f * m_Space) + m_FontSize1 + m_FontSize2;

            // The remaining height is split into five rows, so half a row is a tenth of it.
            m_QuestionPointsHalfCY = (ClientRectangle.Height - statusH) / 10f;

            m_QuestionY[0] = statusH + m_QuestionPointsHalfCY;
            m_QuestionY[1] = m_QuestionY[0] + (m_QuestionPointsHalfCY * 2);
            m_QuestionY[2] = m_QuestionY[1] + (m_QuestionPointsHalfCY * 2);
            m_QuestionY[3] = m_QuestionY[2] + (m_QuestionPointsHalfCY * 2);
            m_QuestionY[4] = m_QuestionY[3] + (m_QuestionPointsHalfCY * 2);

            {
                // The left 40% is the category-name column and the five points columns share the
                // rest. Example: client width 1000 gives qPointsX 400, a half width of 60 and
                // centres 460, 580, 700, 820 and 940.
                float qPointsX = ClientRectangle.Width * .4f;

                m_QuestionPointsHalfCX = (ClientRectangle.Width - qPointsX) / 10f;

                m_QuestionX[0] = qPointsX + m_QuestionPointsHalfCX;
                m_QuestionX[1] = m_QuestionX[0] + (m_QuestionPointsHalfCX * 2);
                m_QuestionX[2] = m_QuestionX[1] + (m_QuestionPointsHalfCX * 2);
                m_QuestionX[3] = m_QuestionX[2] + (m_QuestionPointsHalfCX * 2);
                m_QuestionX[4] = m_QuestionX[3] + (m_QuestionPointsHalfCX * 2);
            }
        }
        /// <summary>
        /// In a question the image goes first, so status and text draw over it. The overlay goes
        /// last to wash over everything.
        /// </summary>
        private void FormMain_Paint(object sender, PaintEventArgs e)
        {
            switch (m_State)
            {
                case STATE.QUESTIONS:
                    PaintStatus(e.Graphics);
                    PaintQuestions(e.Graphics);
                    break;

                case STATE.QUESTION:
                    PaintQuestionImage(e.Graphics);
                    PaintStatus(e.Graphics);
                    PaintQuestion(e.Graphics);
                    break;
            }
            PaintOverlay(e.Graphics);
        }
        private void PaintOverlay(Graphics G)
        {
            // Only the keys that leave the current view get the fading wash: Escape, Enter and
            // Space in a question, and Page Down (Keys.Next) on the board.
            if (((m_State == STATE.QUESTION && (m_CurrentKey == Keys.Escape || m_CurrentKey == Keys.Enter || m_CurrentKey == Keys.Space))
                            || (m_State == STATE.QUESTIONS && m_CurrentKey == Keys.Next)))
            {
                // Progress runs from 0 at the press to 1 at KEY_TIME and can exceed 1 until the
                // next timer tick clears the hold, so alpha is clamped to 0..255.
                int alpha = (int)(GetCurrentKeyProgress() * 255);

                alpha = Math.Min(255, Math.Max(alpha, 0));

                using (Brush B = new SolidBrush(Color.FromArgb(alpha, 255, 255, 255)))
                    G.FillRectangle(B, ClientRectangle);
            }
        }
        /// <summary>
        /// Fits the image into the lower-right region, which starts at a third of the width and
        /// half the height, less a margin. It keeps the image's aspect ratio and anchors it to the
        /// bottom-right corner.
        /// </summary>
        private void PaintQuestionImage(Graphics G)
        {
            if (m_CurrentQuestion.Image == null)
                return;

            float l = ClientRectangle.Width * .333f;
            float r = ClientRectangle.Width;
            float t = ClientRectangle.Height * .5f;
            float b = ClientRectangle.Bottom;

            float margin = ClientRectangle.Height / 40f;

            l += margin;
            r -= margin;
            t += margin;
            b -= margin;

            float regionAspectRatio = (r - l) / (b - t);
            float imageAspectRatio = (float)m_CurrentQuestion.ImageSize.Width / m_CurrentQuestion.ImageSize.Height;

            // A wider image keeps the full width and moves the top edge down; a taller one keeps
            // the full height and moves the left edge right. Example: a 600 x 300 region (ratio 2)
            // and a 400 x 400 image (ratio 1) take the else branch, so l = r - 300 and the image
            // is drawn 300 x 300 at the right.
            if (imageAspectRatio > regionAspectRatio)
            {
                t = b - ((r - l) / imageAspectRatio);
            }
            else
            {
                l = r - ((b - t) * imageAspectRatio);
            }

            RectangleF destRect = new RectangleF(l, t, r - l, b - t);
            RectangleF srcRect = new RectangleF(0, 0, m_CurrentQuestion.ImageSize.Width, m_CurrentQuestion.ImageSize.Height);

            G.DrawImage(m_CurrentQuestion.Image, destRect, srcRect, GraphicsUnit.Pixel);
        }
        /// <summary>
        /// Fraction of KEY_TIME elapsed since the hold began; for example, 0.35 s gives 0.5.
        /// </summary>
        private double GetCurrentKeyProgress()
        {
            return (double)(DateTime.Now - m_CurrentKeyStartTime).Ticks / KEY_TIME.Ticks;
        }
        private Brush GetCurrentActivatingBrush()
        {
            // Elapsed ticks times 9, divided by KEY_TIME ticks (7,000,000 for 0.7 s), all in long
            // arithmetic. Example: 0.35 s gives 3,500,000 * 9 / 7,000,000 = 4.
            int brushIndex = (int)((DateTime.Now - m_CurrentKeyStartTime).Ticks * (m_ActivatingBrushes.Length - 1) / KEY_TIME.Ticks);

            // Clamped because elapsed time keeps growing past KEY_TIME until the timer tick clears
            // the hold.
            if (brushIndex < 0)
                brushIndex = 0;
            else if (brushIndex >= m_ActivatingBrushes.Length)
                brushIndex = m_ActivatingBrushes.Length - 1;

            return m_ActivatingBrushes[brushIndex];
        }
        /// <summary>
        /// Draws the question text from the first row's y and the answers in four equal bands over
        /// the lower half of the client area. A client height of 800 puts A to D at 400, 500, 600
        /// and 700.
        /// </summary>
        private void PaintQuestion(Graphics G)
        {
            float y = m_QuestionY[0];

            G.DrawString(m_CurrentQuestion.Question.Text, m_Font1, m_InactiveBrush, new RectangleF(m_Space, y, ClientRectangle.Width - (m_Space * 2), ClientRectangle.Height));

            for (int i = 0; i < 4; ++i)
            {
                float yy = (ClientRectangle.Height * .5f) + (float)(ClientRectangle.Height * .5f / 4.0) * i;

                Brush B;

                // Chosen answers stay coloured, blue when correct and silver when wrong, so every
                // attempt remains visible.
                if (m_CurrentQuestion.AnswerVisited[i])
                {
                    if (m_CurrentQuestion.IsAnswerCorrect(i))
                        B = m_ActiveBrush;
                    else
                        B = m_GrayBrush;
                }
                else if ((i == 0 && m_CurrentKey == Keys.A)
                         || (i == 1 && m_CurrentKey == Keys.B)
                         || (i == 2 && m_CurrentKey == Keys.C)
                         || (i == 3 && m_CurrentKey == Keys.D))
                {
                    // An unchosen answer whose letter is being held fades from black toward white.
                    B = GetCurrentActivatingBrush();
                }
                else
                {
                    B = m_InactiveBrush;
                }
                G.DrawString(ANSWER_IDS[i] + ". " + m_CurrentQuestion.GetAnswerText(i), m_Font1, B, new RectangleF(m_Space, yy, ClientRectangle.Width - m_Space * 2, ClientRectangle.Height));
            }
        }
        /// <summary>
        /// Draws the category names, a gray divider and the numbers 1 to 5 in each row. A number is
        /// silver once visited, fades while pressed, and is otherwise blue.
        /// </summary>
        private void PaintQuestions(Graphics G)
        {
            int mouseCategoryIndex = -1;
            int mouseQuestionIndex = -1;

            {
                int CategoryIndex, QuestionIndex;

                // Only a press still being held has coordinates other than -1, so the fade follows
                // where the press started, not where the mouse is now.
                if (m_CurrentClickX != -1 && m_CurrentClickY != -1 && MousePosToQuestionIndex(out CategoryIndex, out QuestionIndex, m_CurrentClickX, m_CurrentClickY))
                {
                    mouseCategoryIndex = CategoryIndex;
                    mouseQuestionIndex = QuestionIndex;
                }
            }

            // Vertical divider at the left edge of the first points column, from the top of the
            // first row to the bottom of the form.
            G.DrawLine(m_GrayPen,
                m_QuestionX[0] - m_QuestionPointsHalfCX, m_QuestionY[0] - m_QuestionPointsHalfCY,
                m_QuestionX[0] - m_QuestionPointsHalfCX, ClientRectangle.Height);

            for (int i = 0; i < 5; ++i)
            {
                G.DrawString(m_PreparedQuestions.Categories[i].Name,
                    m_Font2, m_InactiveBrush,
                    new RectangleF(m_Space, m_QuestionY[i] - m_QuestionPointsHalfCY, m_QuestionX[0] - m_QuestionPointsHalfCX, m_QuestionPointsHalfCY * 2f),
                    m_LeftMiddleStringFormat);

                for (int j = 0; j < 5; ++j)
                {
                    Brush B;

                    if (m_PreparedQuestions.QuestionsVisited[i, j])
                        B = m_GrayBrush;
                    else if (mouseCategoryIndex == i && mouseQuestionIndex == j)
                        B = GetCurrentActivatingBrush();
                    else
                        B = m_ActiveBrush;

                    G.DrawString((j + 1).ToString(),
                        m_Font1, B,
                        m_QuestionX[j], m_QuestionY[i], m_CenterMiddleStringFormat);
                }
            }
        }
        /// <summary>
        /// Each player gets an equal column across the width, and pX is half that column less one
        /// space. With an 800 wide form and four players, pX is 100 minus m_Space.
        /// </summary>
        private void PaintStatus(Graphics G)
        {
            float pX, rescueSizeY, rescueSizeX, rescueY, rescueSpace;

            pX = Width / (float)m_Participants.Count / 2f - m_Space;
            // Icons are drawn 4/3 as wide as tall at the bottom of the band: fifty-fifty at the
            // left of the player box, audience at the right.
            rescueSizeX = rescueSizeY = ClientRectangle.Height / 25f;
            rescueSpace = rescueSizeX / 3 * 4;
            rescueY = m_Space * 3f + m_FontSize1 + m_FontSize2 - rescueSizeY;

            // Paint players
            for (int i = 0; i < m_Participants.Count; ++i)
            {
                Brush brush = m_ActiveParticipantIndex == i ? m_ActiveBrush : m_InactiveBrush;
                Pen pen = m_ActiveParticipantIndex == i ? m_ActivePen : m_InactivePen;
                float pointsX = ClientRectangle.Width * (i + .5f) / m_Participants.Count;

                if (!m_Participants[i].RescueHalfUsed)
                {
                    G.DrawImage(m_KoloPolNaPol, new RectangleF(pointsX - pX + m_Space, rescueY, rescueSpace, rescueSizeY));
                }
                if (!m_Participants[i].RescueAskUsed)
                {
                    G.DrawImage(m_KoloPytanieDoPublicznosci, new RectangleF(pointsX + pX - m_Space - rescueSpace, rescueY, rescueSpace, rescueSizeY));
                }

                G.DrawString(m_Participants[i].Name, m_Font2, brush, pointsX, m_Space, m_CenterTopStringFormat);
                G.DrawString(m_Participants[i].Points.ToString(), m_Font1, brush, pointsX, (m_Space * 2) + m_FontSize2, m_CenterTopStringFormat);

                // The box starts at -m_Space, so its top edge lies above the form and only three
                // sides show.
                G.DrawRectangle(pen, pointsX - pX, -m_Space, pX + pX, (5 * m_Space) + m_FontSize1 + m_FontSize2);
            }

            // Paint the arrow
            float arrowPtY = 4 * m_Space + m_FontSize1 + m_FontSize2;
            float arrowR = Width / 70f;
            // The arrow's tip points up from just below the status band, shifted half of pX left
            // of the active player's column centre.
            float arrowPtX = ClientRectangle.Width * (m_ActiveParticipantIndex + .5f) / m_Participants.Count;

            arrowPtX -= .5f * pX;

            PointF[] pts = {
                             new PointF(arrowPtX - arrowR, arrowPtY + arrowR),
                             new PointF(arrowPtX + arrowR, arrowPtY + arrowR),
                             new PointF(arrowPtX, arrowPtY - arrowR)
                         };

            G.FillPolygon(m_ActiveBrush, pts);
            G.DrawPolygon(m_WhitePen, pts);
        }
        /// <summary>
        /// Arrow keys act on every KeyDown, including auto-repeat. Left and Right wrap around the
        /// player list, and Up and Down change the active player's points by one without going
        /// below zero.
        /// </summary>
        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_State == STATE.QUESTION || m_State == STATE.QUESTIONS)
            {
                switch (e.KeyCode)
                {
                    case Keys.Right:
                        if (m_ActiveParticipantIndex == m_Participants.Count - 1)
                            OnKeyNumber(0);
                        else
                            OnKeyNumber(m_ActiveParticipantIndex + 1);

                        break;

                    case Keys.Left:
                        if (m_ActiveParticipantIndex == 0)
                            OnKeyNumber(m_Participants.Count - 1);
                        else
                            OnKeyNumber(m_ActiveParticipantIndex - 1);

                        break;

                    case Keys.Up:
                        m_Participants[m_ActiveParticipantIndex].Points++;
                        Refresh();
                        break;

                    case Keys.Down:
                        if (m_Participants[m_ActiveParticipantIndex].Points > 0)
                        {
                            m_Participants[m_ActiveParticipantIndex].Points--;
                            Refresh();
                        }
                        break;

                    default:
                        // The comparison keeps auto-repeated KeyDown events of a held key from
                        // restarting its timing. Any other key replaces the hold, even keys that
                        // have no action.
                        if (m_CurrentKey != e.KeyCode)
                        {
                            m_CurrentKey = e.KeyCode;
                            m_CurrentKeyStartTime = DateTime.Now;
                            CurrentKeyTimer.Enabled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Quintic 6x^5 - 15x^4 + 10x^3, which maps 0 to 0, 0.5 to 0.5 and 1 to 1, with a flat
        /// slope at both ends.
        /// </summary>
        float EaseCurve2(float x)
        {
            return x * x * x * (x * (x * 6 - 15) + 10);
        }

        /// <summary>
        /// The per-player flag is set only after the question confirms the fifty-fifty applies, so
        /// a refused request leaves the lifeline available.
        /// </summary>
        void KoloPolNaPol()
        {
            if (m_Participants[m_ActiveParticipantIndex].RescueHalfUsed)
                return;

            if (!m_CurrentQuestion.CanDoKoloPolNaPol())
                return;

            m_Participants[m_ActiveParticipantIndex].RescueHalfUsed = true;
            m_CurrentQuestion.KoloPolNaPol();
            Refresh();
        }
        /// <summary>
        /// Only records the lifeline as spent, which removes its icon from the status band; the
        /// question itself is unchanged.
        /// </summary>
        void KoloPytanieDoPublicznosci()
        {
            if (m_Participants[m_ActiveParticipantIndex].RescueAskUsed)
                return;

            m_Participants[m_ActiveParticipantIndex].RescueAskUsed = true;
            Refresh();
        }
        /// <summary>
        /// Makes the same count of unused categories as PrepareQuestions, but checks up front so
        /// the host gets a message and keeps the current board instead of an exception.
        /// </summary>
        void PrepareNextSheet()
        {
            {
                uint n = 0;

                for (int i = 0; i < Data.Instance.Categories.Count; ++i)
                    if (!Data.Instance.Categories[i].Used)
                        n++;

                if (n < 5)
                {
                    ShowError("Too few unused categories.");
                    return;
                }
            }

            // Lifelines are granted afresh for each sheet, while points carry over.
            ResetParticipantRescue();
            PrepareQuestions();
            Refresh();
        }

        void ResetParticipantRescue()
        {
            for (int i = 0; i < m_Participants.Count; ++i)
            {
                m_Participants[i].RescueAskUsed = false;
                m_Participants[i].RescueHalfUsed = false;
            }
        }

        /// <summary>
        /// Awards QuestionIndex + 1 points, so column 0 is worth 1 and column 4 is worth 5, but
        /// only if a correct answer was chosen. The cell is marked visited either way.
        /// </summary>
        void ConfirmQuestion()
        {
            if (m_CurrentQuestion.Answered)
            {
                m_Participants[m_ActiveParticipantIndex].Points += (uint)m_CurrentQuestion.QuestionIndex + 1;
            }
            m_PreparedQuestions.QuestionsVisited[m_CurrentQuestion.CategoryIndex, m_CurrentQuestion.QuestionIndex] = true;
            BackToQuestions();
        }
        /// <summary>
        /// Escape also leaves through here without marking the cell visited, so that question can
        /// be opened again.
        /// </summary>
        void BackToQuestions()
        {
            // The picture holds its file and a handle until it is released.
            m_CurrentQuestion.Image?.Dispose();
            m_CurrentQuestion = null;
            m_State = STATE.QUESTIONS;
            Refresh();
        }
        /// <summary>
        /// Several answers may be tried. Answered is only ever set, so one correct pick still
        /// scores even when wrong ones were chosen before or after it.
        /// </summary>
        void OnKeyAnswer(int Index)
        {
            m_CurrentQuestion.AnswerVisited[Index] = true;

            if (m_CurrentQuestion.IsAnswerCorrect(Index))
                m_CurrentQuestion.Answered = true;

            Refresh();
        }
        /// <summary>
        /// Numbers outside the player list, such as 7 with five players, are ignored.
        /// </summary>
        void OnKeyNumber(int N)
        {
            if (m_State == STATE.QUESTIONS || m_State == STATE.QUESTION)
            {
                if (N < m_Participants.Count)
                {
                    m_ActiveParticipantIndex = N;
                    Refresh();
                }
            }
        }
        private void FormMain_MouseClick(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Switches to the question view; the board cell is marked visited later, by
        /// ConfirmQuestion.
        /// </summary>
        void EnterQuestion(int CatIndex, int QuestionIndex, Question Q)
        {
            m_State = STATE.QUESTION;
            PrepareCurrentQuestion(CatIndex, QuestionIndex, Q);
            Refresh();
        }
        /// <summary>
        /// Builds m_CurrentQuestion and fills its four AnswerIndices slots: -1 marks the correct
        /// answer, -2 the joke answer, and 0 or more is an index into Q.WrongAnswers.
        /// </summary>
        void PrepareCurrentQuestion(int CatIndex, int QuestionIndex, Question Q)
        {
            m_CurrentQuestion = new CurrentQuestion();
            m_CurrentQuestion.CategoryIndex = CatIndex;
            m_CurrentQuestion.QuestionIndex = QuestionIndex;
            m_CurrentQuestion.Question = Q;
            m_CurrentQuestion.Answered = false;
            m_CurrentQuestion.AnswerVisited[0] = false;
            m_CurrentQuestion.AnswerVisited[1] = false;
            m_CurrentQuestion.AnswerVisited[2] = false;
            m_CurrentQuestion.AnswerVisited[3] = false;

            if (Q.ImageFileName == null || Q.ImageFileName == string.Empty)
                m_CurrentQuestion.Image = null;
            else
            {
                // A relative path, so it resolves against the process's current directory.
                string imagePath = System.IO.Path.Combine("Images", Q.ImageFileName);

                try
                {
                    m_CurrentQuestion.Image = new Bitmap(imagePath);
                    m_CurrentQuestion.ImageSize = m_CurrentQuestion.Image.Size;
                }
                catch (Exception exc)
                {
                    // A missing or unreadable image shows a message and the question goes on
                    // without an image. ImageSize is only set on success.
                    ShowError("Cannot load image from \"" + imagePath + "\"\r\n" + exc.Message);
                    m_CurrentQuestion.Image = null;
                }
            }

            {
                Random rand = new Random();
                List<int> nextAnswer = new List<int>();

                for (int i = 0; i < Q.WrongAnswers.Count; ++i)
                    nextAnswer.Add(i);

                if (Q.ShuffleAnswers)
                {
                    // With a joke answer, the joke always takes slot D and the correct answer goes
                    // to A, B or C at random. The other two slots draw distinct wrong answers, so
                    // at least two are needed. Example: j = 1 gives B correct, D joke, and A and C
                    // wrong.
                    if (Q.JokeAnswer != null && Q.JokeAnswer.Length > 0)
                    {
                        m_CurrentQuestion.AnswerIndices[3] = -2;

                        int j = rand.Next(3);

                        m_CurrentQuestion.AnswerIndices[j] = -1;

                        for (int i = 0; i < 3; ++i)
                        {
                            if (i != j)
                            {
                                int r = rand.Next(nextAnswer.Count);

                                m_CurrentQuestion.AnswerIndices[i] = nextAnswer[r];
                                nextAnswer.RemoveAt(r);
                            }
                        }
                    }
                    else
                    {
                        // Without a joke, the correct answer lands in any of the four slots and
                        // three distinct wrong answers fill the rest.
                        int ca = rand.Next(4);

                        m_CurrentQuestion.AnswerIndices[ca] = -1;

                        for (int i = 0; i < 4; ++i)
                        {
                            if (i != ca)
                            {
                                int r = rand.Next(nextAnswer.Count);

                                m_CurrentQuestion.AnswerIndices[i] = nextAnswer[r];
                                nextAnswer.RemoveAt(r);
                            }
                        }
                    }
                }
                else
                {
                    // Unshuffled, each slot is matched by ordinal: correct answer first, then
                    // joke, then the wrong answer whose ordinal equals the slot.
                    for (uint i = 0; i < 4; ++i)
                    {
                        if (Q.CorrectAnswerOrdinal == i)
                        {
                            m_CurrentQuestion.AnswerIndices[i] = -1;
                        }
                        else if (Q.JokeAnswer != null && Q.JokeAnswerOrdinal == i)
                        {
                            m_CurrentQuestion.AnswerIndices[i] = -2;
                        }
                        else
                        {
                            for (int j = 0; j < Q.WrongAnswers.Count; ++j)
                            {
                                if (i == Q.WrongAnswerOrdinals[j])
                                {
                                    m_CurrentQuestion.AnswerIndices[i] = j;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs every 30 ms while a hold is timing and repaints on each tick to advance the fade.
        /// Once KEY_TIME is reached, it fires the held key or click exactly once and clears the
        /// hold.
        /// </summary>
        private void CurrentKeyTimer_Tick(object sender, EventArgs e)
        {
            if ((DateTime.Now - m_CurrentKeyStartTime) >= KEY_TIME)
            {
                CurrentKeyTimer.Enabled = false;

                // Keys.None means the hold came from MouseDown, so the stored coordinates are
                // used.
                if (m_CurrentKey != Keys.None)
                    OnKeyPressed(m_CurrentKey);
                else
                    OnMouseClicked(m_CurrentClickX, m_CurrentClickY);

                // Cleared after dispatch. A key still held then has no hold, so its next
                // auto-repeat KeyDown starts a new one.
                m_CurrentKey = Keys.None;
                m_CurrentClickX = m_CurrentClickY = -1;
            }
            Refresh();
        }
        /// <summary>
        /// Finds the row and then the column of the board cell under X, Y, with each cell including
        /// its top and left edges. Points in the left 40% or above the board return false.
        /// </summary>
        bool MousePosToQuestionIndex(out int CategoryIndex, out int QuestionIndex, int X, int Y)
        {
            CategoryIndex = -1;
            QuestionIndex = -1;

            for (int i = 0; i < 5; ++i)
            {
                if (Y >= (m_QuestionY[i] - m_QuestionPointsHalfCY)
                    && Y < (m_QuestionY[i] + m_QuestionPointsHalfCY))
                {
                    CategoryIndex = i;
                    break;
                }
            }
            if (CategoryIndex == -1)
                return false;

            for (int i = 0; i < 5; ++i)
            {
                if (X >= (m_QuestionX[i] - m_QuestionPointsHalfCX) && X < (m_QuestionX[i] + m_QuestionPointsHalfCX))
                {
                    QuestionIndex = i;
                    break;
                }
            }
            if (CategoryIndex < 0 || QuestionIndex < 0 || CategoryIndex >= 5 || QuestionIndex >= 5)
                return false;

            return true;
        }
        /// <summary>
        /// Only unvisited cells on the board open a question.
        /// </summary>
        void OnMouseClicked(int X, int Y)
        {
            if (m_State == STATE.QUESTIONS)
            {
                int categoryIndex, questionIndex;

                if (MousePosToQuestionIndex(out categoryIndex, out questionIndex, X, Y) && !m_PreparedQuestions.QuestionsVisited[categoryIndex, questionIndex])
                    EnterQuestion(categoryIndex, questionIndex, m_PreparedQuestions.Questions[categoryIndex, questionIndex]);
            }
        }
        /// <summary>
        /// Digit keys choose the player in both views, and Page Down deals a new sheet only on the
        /// board. Answer, confirm, escape and lifeline keys act only inside a question.
        /// </summary>
        void OnKeyPressed(Keys KeyCode)
        {
            if (m_State == STATE.QUESTIONS || m_State == STATE.QUESTION)
            {
                switch (KeyCode)
                {
                    case Keys.D1:
                        OnKeyNumber(0);
                        break;
                    case Keys.D2:
                        OnKeyNumber(1);
                        break;
                    case Keys.D3:
                        OnKeyNumber(2);
                        break;
                    case Keys.D4:
                        OnKeyNumber(3);
                        break;
                    case Keys.D5:
                        OnKeyNumber(4);
                        break;
                    case Keys.D6:
                        OnKeyNumber(5);
                        break;
                    case Keys.D7:
                        OnKeyNumber(6);
                        break;
                    case Keys.D8:
                        OnKeyNumber(7);
                        break;
                    case Keys.D9:
                        OnKeyNumber(8);
                        break;
                    case Keys.D0:
                        OnKeyNumber(9);
                        break;
                }
            }
            if (m_State == STATE.QUESTIONS)
            {
                switch (KeyCode)
                {
                    case Keys.Next:
                        PrepareNextSheet();
                        break;
                }
            }
            if (m_State == STATE.QUESTION)
            {
                switch (KeyCode)
                {
                    case Keys.Escape:
                        BackToQuestions();
                        break;

                    case Keys.A:
                        OnKeyAnswer(0);
                        break;

                    case Keys.B:
                        OnKeyAnswer(1);
                        break;

                    case Keys.C:
                        OnKeyAnswer(2);
                        break;

                    case Keys.D:
                        OnKeyAnswer(3);
                        break;

                    case Keys.Enter:
                    case Keys.Space:
                        ConfirmQuestion();
                        break;

                    case Keys.H:
                        KoloPolNaPol();
                        break;

                    case Keys.P:
                        KoloPytanieDoPublicznosci();
                        break;
                }
            }
        }
        /// <summary>
        /// Releasing a key other than the one being timed leaves that hold running.
        /// </summary>
        private void FormMain_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_State == STATE.QUESTION || m_State == STATE.QUESTIONS)
            {
                if (m_CurrentKey == e.KeyCode)
                {
                    CurrentKeyTimer.Enabled = false;
                    m_CurrentKey = Keys.None;
                    m_CurrentClickX = m_CurrentClickY = -1;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Any mouse release cancels a pending hold, whether it came from a key or the mouse.
        /// </summary>
        private void FormMain_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_State == STATE.QUESTION || m_State == STATE.QUESTIONS)
            {
                CurrentKeyTimer.Enabled = false;
                m_CurrentKey = Keys.None;
                m_CurrentClickX = m_CurrentClickY = -1;
                Refresh();
            }
        }
        /// <summary>
        /// A press starts timing on its own coordinates. m_CurrentKey is cleared so the tick
        /// dispatches a click rather than a key.
        /// </summary>
        private void FormMain_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_State == STATE.QUESTION || m_State == STATE.QUESTIONS)
            {
                CurrentKeyTimer.Enabled = true;
                m_CurrentKey = Keys.None;
                m_CurrentClickX = e.X;
                m_CurrentClickY = e.Y;
                m_CurrentKeyStartTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Each value selects what FormMain_Paint draws and which keys OnKeyPressed accepts.
        /// </summary>
        enum STATE
        {
            ENTERING_NAMES,
            QUESTIONS,
            QUESTION
        }
    }
}
