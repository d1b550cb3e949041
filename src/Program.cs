using System;
using System.Windows.Forms;

namespace JobVersioning
{
    static class Program
    {
        // The host tool starts the program with its sequence, the repository's ODBC DSN, user
        // and password.
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new JobVersioning(args[0], args[1], args[2], args[3]));
        }
    }
}
