// Stand-in for the ad network: a rewarded video is always ready, and a shown one reports that it
// was watched to the end.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        public static bool IsRewardedVideoReady()
        {
            return true;
        }

        public static void ShowRewardedVideo(Action<bool> finished)
        {
            Console.WriteLine("ad rewarded video shown");
            finished(true);
        }
    }
}
