/*
 * Gender enum whose first member, Unknown, is the zero default value.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,

        Male,

        Female
    }
}
