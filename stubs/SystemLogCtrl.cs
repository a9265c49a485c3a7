// Stand-in for the control program's log (Nova.LCT.GigabitSystem.Log), which can't be had here.
using System;

namespace Nova.LCT.GigabitSystem.Log
{
    public static class SystemLogCtrl
    {
        /// <summary>
        /// Writes the line, with the time, to the console.
        /// </summary>
        public static void Info(string message)
        {
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}");
        }
    }
}
