/*
 * Names eleven standard response words, OK through Continue, with fixed unsigned values 800 to
 * 810.
 */
namespace Lanverio.LibCommon {
    public enum SystemStringID : uint {
        OK = 800,
        Cancel = 801,
        Abort = 802,
        Retry = 803,
        Ignore = 804,
        Yes = 805,
        No = 806,
        Close = 807,
        Help = 808,
        TryAgain = 809,
        Continue = 810,
    }
}
