/*
 * Starts the example by enabling visual styles and running MainForm as the main window until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace SeldaTec.MapBasic.Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
