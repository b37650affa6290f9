// Stand-in for UnityEngine.Advertisements: the result of showing an ad.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
