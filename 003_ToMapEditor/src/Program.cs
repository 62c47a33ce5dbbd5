/*
 * Starts the editor: enables visual styles and default GDI text rendering, then runs the main
 * form's message loop on a single-threaded apartment thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace ToMapEditor
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Forms.MainForm());
        }
    }
}
