/*
 * Two log source applications; DEKSTOP is zero and the default.
 */
namespace MyMicroBalance.Log
{
    public enum WeltatroLogApplications
    {
        DEKSTOP,
        WEBSERVICE
    }
}
