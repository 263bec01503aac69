using System;
using System.Windows.Forms;

namespace PMSInterfaceTestApplication
{
    static class Program
    {
        /// <summary>
        /// Opens the test form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
