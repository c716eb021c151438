/*
 * Contract returning the device identifier as a string.
 */
namespace ElroTor.Services.DeviceIdServices
{
    internal interface IDeviceIdServices
    {
        string GetDeviceID();
    }
}
