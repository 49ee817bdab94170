/*
 * Three credential kinds; Username is zero and the default.
 */
namespace MyMicroBalance.Function.Synchronize
{
    public enum MmbmCredentialType
    {
        Username,
        Password,
        Licensekey
    }
}
