/*
 * Holds global purchase outcome flags that only this class can set.
 */
namespace Template.DalmevanHelper
{
    public static class DalmevanIapHelper
    {
        public static bool Succeeded { get; private set; }
        public static bool Failed { get; private set; }
    }
}
