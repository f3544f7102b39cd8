// Stand-in for the Unity engine (UnityEngine): Input, Screen, SystemInfo and QualitySettings of a device with no keys pressed; a touch that the start makes is down for one frame and up the next.
using System;

namespace UnityEngine
{
    public static class Input
    {
        static int sDownFrame = -1;

        public static Vector3 mousePosition { get; set; }

        // A touch at a screen point: the button is down in the next frame and up in the one after.
        internal static void Touch(Vector3 position)
        {
            mousePosition = position;
            sDownFrame = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == sDownFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == sDownFrame + 1; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    // This machine's own figures where it has them.
    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "Null Device"; } }
    }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; } = 4;
        public static int shadowCascades { get; set; } = 4;
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
    }
}
