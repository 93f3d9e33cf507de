// Stand-in for UnityEngine.SocialPlatforms: the game only names the namespace in a using.
namespace UnityEngine.SocialPlatforms
{
}
