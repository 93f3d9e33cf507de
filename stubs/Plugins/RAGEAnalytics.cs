// Stands in for the RAGE analytics plug-in (namespace RAGE.Analytics). The game only imports the namespace and calls
// nothing in it, so the namespace holds one empty tracker type and records nothing.
namespace RAGE.Analytics
{
    public class Tracker
    {
    }
}
