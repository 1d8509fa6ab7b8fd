/*
 * Callbacks raised at each stage of an ad's life, from loading or failing to closing.
 */
using UnityEngine;

// Internal interface.
namespace GoogleMobileAds.Common
{
    interface IAdListener
    {
        void FireAdLoaded();
        void FireAdFailedToLoad(string message);
        void FireAdOpened();
        void FireAdClosing();
        void FireAdClosed();
        void FireAdLeftApplication();
    }
}
