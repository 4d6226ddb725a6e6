/*
 * Declares native calls: GetWindowRect from user32.dll, and API.dll functions that open a capture
 * device for an input source and video standard, then use the returned id to set the volume, place
 * the video in a window and start playback.
 */
using System;
using System.Runtime.InteropServices;

namespace DEMOAP2
{
    //calls into the capture device's API.dll (0 is success) and into user32.dll
    public static class APIMethods
    {
        /// <summary>
        /// Sequential layout keeps the fields in the native rectangle's order; Right and Bottom are
        /// edges, so the width is Right minus Left.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out Rect lpRect);

        //returns the device's instance id, or -1 when it fails
        [DllImport("API.dll")]
        public static extern int InitalizeDeviceAndSource(int status, int inputSrc, int videoStandard);

        [DllImport("API.dll")]
        public static extern int UninitalizeDevice(int id);

        [DllImport("API.dll")]
        public static extern int SetVolumeValue(int id, int volume);

        [DllImport("API.dll")]
        public static extern int SetDisplayPosition(int id, IntPtr hWnd, int x, int y, int width, int height);

        [DllImport("API.dll")]
        public static extern int StartPlay(int id);
    }
}
