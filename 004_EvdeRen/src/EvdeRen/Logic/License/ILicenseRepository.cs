/*
 * Persists the license as a raw byte array and keeps a last start date beside it.
 */
using System;

namespace EvdeRen.Logic.License
{
    public interface ILicenseRepository
    {
        byte[] GetLicense();

        void SaveLicense(byte[] bytes);

        void SaveLastStartDate(DateTime startDate);

        DateTime GetLastStartDate();
    }
}
