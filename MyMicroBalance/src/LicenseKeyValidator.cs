using System;

/// <summary>
/// Stand-in for the licence key check. The key scheme is not part of this code, so this
/// stand-in refuses every key: no key is valid, and the trial, advertising and VIP limits
/// stay in force.
/// </summary>
public class LicenseKeyValidator
{
    /// <summary>
    /// Always false: no key passes the stand-in.
    /// </summary>
    public bool isValidKey(string key)
    {
        return false;
    }
}
