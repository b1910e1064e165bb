// Stand-in for the SunnyUI control set, written for this project; not the real library.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>
    /// Shows a short text in a small top-most window that closes itself after the delay.
    /// </summary>
    public static class UIMessageTip
    {
        /// <summary>
        /// Text and kind ("Ok", "Error" or "Warning") of the last tip shown.
        /// </summary>
        public static string LastText { get; private set; }
        public static string LastKind { get; private set; }

        public static void ShowOk(string text, int delay = 1000)
        {
            Show(text, "Ok", Color.FromArgb(40, 150, 60), delay);
        }

        public static void ShowError(string text, int delay = 1000)
        {
            Show(text, "Error", Color.FromArgb(200, 50, 50), delay);
        }

        public static void ShowWarning(string text, int delay = 1000)
        {
            Show(text, "Warning", Color.FromArgb(210, 140, 20), delay);
        }

        private static void Show(string text, string kind, Color color, int delay)
        {
            // Recording the last text and kind is this stub's own addition; SunnyUI's UIMessageTip
            // keeps no such record.
            LastText = text;
            LastKind = kind;
            TipForm tip = new TipForm(text, color);
            Timer timer = new Timer { Interval = delay > 0 ? delay : 1000 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                timer.Dispose();
                tip.Close();
            };
            tip.Show();
            timer.Start();
        }

        private class TipForm : Form
        {
            public TipForm(string text, Color color)
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                TopMost = true;
                StartPosition = FormStartPosition.Manual;
                BackColor = color;
                Label label = new Label
                {
                    Text = text,
                    ForeColor = Color.White,
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleCenter
                };
                Controls.Add(label);
                Size textSize = TextRenderer.MeasureText(text ?? "", label.Font);
                Size = new Size(textSize.Width + 40, textSize.Height + 20);
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
            }

            protected override bool ShowWithoutActivation
            {
                get { return true; }
            }
        }
    }
}
