// Stand-in for Vehicle Physics Pro's DirectInput wrapper: the native wrapper can't load here, so no device is found.
namespace VehiclePhysics
{
    public struct DIDEVICEINSTANCE
    {
        public string instanceName;
    }

    public static class DIWrapperManager
    {
        public static bool Initialize() => false;
    }

    public static class DIWrapper
    {
        public static int GetNumDevices() => 0;
        public static bool GetDeviceInfo(int index, out DIDEVICEINSTANCE info) { info = default(DIDEVICEINSTANCE); return false; }
    }
}
