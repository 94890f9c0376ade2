/*
 * Runs the main form on an STA thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmBukalapakComX());
        }
    }
}
