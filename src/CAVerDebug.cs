namespace InfoTracker
{
    public static class CAVerDebug
    {
        //writes the text as given to the program's trace output
        public static void Log(string text)
        {
            System.Diagnostics.Trace.Write(text);
        }
    }
}
