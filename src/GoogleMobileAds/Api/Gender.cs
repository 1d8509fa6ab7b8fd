namespace GoogleMobileAds.Api
{
    // Gender of the user.
    public enum Gender
    {
        // The user's gender is not known.
        Unknown = 0,

        // The user is a male.
        Male = 1,

        // The user is a female.
        Female = 2
    }
}
