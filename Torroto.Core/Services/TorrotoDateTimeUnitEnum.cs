/*
 * Units for time settings. DateTimeService.GetTimeUnitOptions lists every member by its name.
 */
namespace Torroto.Core.Services
{
    public enum TorrotoDateTimeUnitEnum
    {
        Minutes,
        Hours,
        Days
    }
}
