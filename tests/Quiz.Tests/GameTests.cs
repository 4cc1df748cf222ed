/*
 * Start, players, points, holding keys and resizing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace NorsaRo.Tests
{
    /// <summary>
    /// Covers name entry, choosing the active player, points, hold-to-act keys and the board hit
    /// test. Keys act only after a hold, so tests call the timer tick themselves. TickAfterKeyTime
    /// moves the hold's start time one second back before ticking.
    /// </summary>
    public class GameTests : QuizDriver
    {
        [Fact]
        public void StartOpensOnNameEntry()
        {
            // No Start call here, so this is the state the form shows when it opens.
            Assert.Equal("ENTERING_NAMES", State);
            Assert.True(((Panel)Get("NamesPanel")).Visible);
        }

        [Fact]
        public void NamesAreTrimmedAndBlankLinesSkipped()
        {
            WriteData(5);
            // The blank middle line is dropped, so Bob becomes player 1 rather than player 2.
            Start("  Ann  ", "", "Bob");

            Assert.Equal("QUESTIONS", State);
            Assert.Equal("Ann", Player(0).Name);
            Assert.Equal("Bob", Player(1).Name);
            Assert.Equal(0u, Player(1).Points);
            Assert.False(Player(0).RescueHalfUsed || Player(0).RescueAskUsed);
            // Off the form, the hidden OK button can no longer take Enter and Space.
            Assert.Null(((Button)Get("NamesOkButton")).FindForm());
        }

        [Fact]
        public void ArrowsWrapAndDigitsPastTheListAreIgnored()
        {
            WriteData(5);
            Start("Ann", "Bob", "Cid");

            // With three players, Left from index 0 wraps to 2, and Right from 2 wraps back to 0.
            KeyDown(Keys.Left);
            Assert.Equal(2, Get("m_ActiveParticipantIndex"));
            KeyDown(Keys.Right);
            Assert.Equal(0, Get("m_ActiveParticipantIndex"));
            Hold(Keys.D2);
            Assert.Equal(1, Get("m_ActiveParticipantIndex"));
            // D4 names a fourth player, but there are only three, so index 1 stays.
            Hold(Keys.D4);
            Assert.Equal(1, Get("m_ActiveParticipantIndex"));
        }

        [Fact]
        public void UpAndDownChangePointsNeverBelowZero()
        {
            WriteData(5);
            Start("Ann");

            KeyDown(Keys.Up);
            Assert.Equal(1u, Player(0).Points);
            KeyDown(Keys.Down);
            // Points is uint. The second Down leaves 0 rather than wrapping around to a large
            // value.
            KeyDown(Keys.Down);
            Assert.Equal(0u, Player(0).Points);
        }

        [Fact]
        public void KeyActsOnlyWhenHeldForKeyTime()
        {
            WriteData(5);
            Start("Ann", "Bob");

            KeyDown(Keys.D2);
            // The tick comes straight after KeyDown, before KEY_TIME has passed, so nothing
            // happens.
            Call("CurrentKeyTimer_Tick", null, EventArgs.Empty);
            Assert.Equal(0, Get("m_ActiveParticipantIndex"));

            Call("FormMain_KeyUp", null, new KeyEventArgs(Keys.D2));
            Assert.Equal(Keys.None, Get("m_CurrentKey"));
            // After KeyUp no key is held, so neither this tick nor the late one below acts.
            Call("CurrentKeyTimer_Tick", null, EventArgs.Empty);
            Assert.Equal(0, Get("m_ActiveParticipantIndex"));

            TickAfterKeyTime();
            Assert.Equal(0, Get("m_ActiveParticipantIndex"));

            Hold(Keys.D2);
            Assert.Equal(1, Get("m_ActiveParticipantIndex"));
        }

        [Fact]
        public void HitTestFollowsResize()
        {
            WriteData(5);
            Start("Ann");
            m_Form.ClientSize = new Size(1000, 800);

            // Points columns start at 40% of the width and are 120 wide; the last row ends at the
            // bottom.
            object[] args = { 0, 0, 530, 799 };
            // Invoke writes the ref/out results back into args, giving row and column. Worked
            // example: x 530 minus 400 (40% of 1000) is 130, and 130 / 120 falls in column 1. y
            // 799 is the last pixel, so row 4.
            Assert.True((bool)Call("MousePosToQuestionIndex", args));
            Assert.Equal(4, args[0]);
            Assert.Equal(1, args[1]);

            args = new object[] { 0, 0, 399, 799 };
            // x 399 is one pixel left of the first points column, so no cell is hit.
            Assert.False((bool)Call("MousePosToQuestionIndex", args));
        }
    }
}
