// Stand-in for the ad SDK (DraroVex.Ads.Union): no real ad and no network; each call prints what it does.
using System;

namespace DraroVex.Ads.Union
{
    public class AdAdapter
    {
        public Action OnAdLoaded;
        string loaded = "nothing";

        public void LoadExpressSplashAd(int width, int height) => Load("splash", DorsalixConfig.ANDROID_SLOTID_SPLAH, width, height);
        public void LoadExpressBannerAd(int width, int height) => Load("banner", DorsalixConfig.ANDROID_SLOTID_BANNER, width, height);
        public void LoadExpressFeedAd(int width, int height) => Load("feed", DorsalixConfig.ANDROID_SLOTID_FEEDAD, width, height);
        public void LoadExpressRewardAd(int width, int height, string userID) => Load("reward", DorsalixConfig.ANDROID_SLOTID_REWARDVIDEO, width, height);

        public void ShowExpressBannerAd(int x, int y) => Console.WriteLine($"ad: {loaded} shown at {x},{y}");
        public void ShowExpressFeedAd(int x, int y) => ShowExpressBannerAd(x, y);
        public void ShowExpressRewardAd() => Console.WriteLine($"ad: {loaded} shown full screen");

        public void DisposeAds()
        {
            Console.WriteLine($"ad: {loaded} disposed");
            this.loaded = "nothing";
        }

        void Load(string kind, string slotID, int width, int height)
        {
            this.loaded = kind;
            Console.WriteLine($"ad: {kind} {slotID} {width}x{height} loaded");
            OnAdLoaded?.Invoke();
        }
    }
}
