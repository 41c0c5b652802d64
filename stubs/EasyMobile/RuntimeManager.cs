// Stand-in of EasyMobile's runtime manager for running the game headless: initializing only records that it happened.
namespace EasyMobile
{
    public static class RuntimeManager
    {
        static bool initialized;

        public static void Init() { initialized = true; }

        public static bool IsInitialized() { return initialized; }
    }
}
