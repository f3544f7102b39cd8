// Stand-in for the Pangle ad SDK (ByteDance.Union): the entry point.
namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }
    }
}
