// Stands in for the RAGE analytics plug-in (namespace RAGE.Analytics). The game only imports the namespace and calls
// nothing in it, so the namespace is empty.
namespace RAGE.Analytics
{
}
