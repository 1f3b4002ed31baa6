/*
 * The calendar enums set their numeric values explicitly, so the integer values stay fixed even if
 * members are reordered.
 */
namespace Ralvolio.Common.Models
{
    public enum AttendeeType
    {
        eRequired = 0,
        eOptional = 1,
        eResource = 2
    }

    public enum BusyStatus
    {
        eFree = 0,
        eTentative = 1,
        eBusy = 2,
        eOutOfOffice = 3,
        eWorkingElsewhere = 4,
        eUnknown = 5
    }

    public enum Importance
    {
        eHigh = 0,
        eNormal = 1,
        eLow = 2
    }
}
