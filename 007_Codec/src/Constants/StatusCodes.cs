/*
 * Defines three integer status codes, 0 through 2, as static fields of a sealed class.
 */
using System.Windows.Forms;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Constants
{
    sealed class StatusCodes : CodeBase
    {
        //Значения состояния сервиса
        public static int None = 0;
        public static int Primary = 1;
        public static int Secondary = 2;

    }
}
