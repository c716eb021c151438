/*
 * Contract for a service that sets brightness to a float level.
 */
using ElroTor.Services.CalendarService;

namespace ElroTor.Interfaces
{
    internal interface IBrightnessService
    {
        void SetBrightness(float brightness);
    }
}
