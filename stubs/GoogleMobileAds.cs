// Stand-in for the Google Mobile Ads plug-in types that src/GoogleMobileAds names but doesn't hold.
namespace GoogleMobileAds.Api
{
    public class AdSize { }
    public class AdRequest { }
}
