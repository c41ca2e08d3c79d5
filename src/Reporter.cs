/*
 * Offers static LogAction and LogError entry points that take an action string or an Exception.
 */
using System;

namespace JigsawPuzzlesPro
{
    public static class Reporter
    {
        public static void LogAction(string action)
        {
        }

        public static void LogError(Exception e)
        {
        }
    }
}
