/*
 * Holds the location fields that LocationService fills by deserializing a JSON reply; every getter
 * returns an empty string instead of null when its backing field is null or empty.
 */
namespace EvdeRen.Logic
{
    public class Location
    {
        string _city;
        string _country;
        string _region;
        string _location;

        /// <summary>
        /// Setters store the value as given, including null. The fallback to "" happens only on
        /// read, so City never returns null.
        /// </summary>
        public string City
        {
            get
            {
                if (!string.IsNullOrEmpty(_city))
                {
                    return _city;
                }
                return "";
            }
            set { _city = value; }
        }

        public string Region
        {
            get
            {
                if (!string.IsNullOrEmpty(_region))
                {
                    return _region;
                }
                return "";
            }
            set { _region = value; }
        }

        public string Country
        {
            get
            {
                if (!string.IsNullOrEmpty(_country))
                {
                    return _country;
                }
                return "";
            }
            set { _country = value; }
        }

        public string Loc
        {
            get
            {
                if (!string.IsNullOrEmpty(_location))
                {
                    return _location;
                }
                return "";
            }
            set { _location = value; }
        }
    }
}
