/*
 * Declares the license manager contract and the LicenseType enum it exposes. Callers read license
 * state through properties and subscribe to LicenseChanged. State changes go through
 * CreateLicense, CreateRestoredLicense, ProlongateRestoredLicense and KillRestoredLicense.
 * VerifyAsync reports completion through an optional callback taking
 * Proto.VerifyCompletedEventArgs.
 */
using System;
using EvdeRen.Logic.License;

namespace EvdeRen.Logic.License
{
    public interface ILicenseManager
    {
        event Action LicenseChanged;

        LicenseType LicenseType { get; }

        bool Restored { get; }

        bool AutoRenewable { get; }

        string RestoredTransactionReceipt { get; }

        bool HasLicense { get; }

        bool HasPlatinumLicense { get; }

        bool IsAboutToExpire { get; }

        int DaysToExpire { get; }

        DateTime ExpireDate { get; }

        DateTime PlatinumExpirationDate { get; }

        void KillRestoredLicense();

        void VerifyAsync(Action<Proto.VerifyCompletedEventArgs> onCompleted = null);

        void CreateLicense(string productId);

        /// <summary>
        /// Only expiresDate and type are required; the receipt defaults to an empty string and both
        /// flags default to false.
        /// </summary>
        void CreateRestoredLicense(DateTime expiresDate, LicenseType type, string restoredTransactionReceipt = "", bool renewable = false, bool restored = false);

        void ProlongateRestoredLicense(int months);

        string GetPremiumProfileAttribute();
    }

    /// <summary>
    /// Members are numbered implicitly from 0 (Trial) to 5 (YesPc), so inserting or reordering
    /// members shifts their numbers.
    /// </summary>
    public enum LicenseType
    {
        Trial,

        Limited,

        Unlimited,

        SixMonthly,

        OrganizationAdmin,

        YesPc,
    }
}
