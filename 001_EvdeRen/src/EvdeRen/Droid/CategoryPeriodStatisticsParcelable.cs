/*
 * Carries one category's period statistics across Android parcels, for example as an intent extra
 * holding an array of them. ToParcelableArray turns domain CategoryPeriodStatistics into instances
 * of this class, sending decimal values through double and the color through its ToString text.
 * WriteToParcel and the Parcel constructor move the eight fields in one fixed order.
 * ToCategoryList rebuilds domain objects and parses the color text back into RGB. The exported
 * CREATOR field returns a shared GenericParcelableCreator, which calls the Parcel constructor when
 * the runtime reads a parcel.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using EvdeRen.Data;
using Java.Interop;

namespace EvdeRen.Droid
{
    public class CategoryPeriodStatisticsParcelable : Java.Lang.Object, IParcelable
    {
        /// <summary>
        /// One creator is shared by all instances, and its lambda maps each incoming Parcel to the
        /// Parcel constructor below.
        /// </summary>
        private static readonly GenericParcelableCreator<CategoryPeriodStatisticsParcelable> _creator =
            new GenericParcelableCreator<CategoryPeriodStatisticsParcelable>(parcel => new CategoryPeriodStatisticsParcelable(parcel));

        public string Uid { get; set; }
        public string Name { get; set; }
        public double Amount { get; set; }
        public string AmountDescription { get; set; }
        public double Percent { get; set; }
        public double PercentForPie { get; set; }
        public int ColorIndex { get; set; }
        public string ColorHex { get; set; }

        public CategoryPeriodStatisticsParcelable()
        {
        }

        /// <summary>
        /// Fields are read in exactly the order WriteToParcel writes them: string, string, double,
        /// string, double, double, int, string. Reordering one side without the other misaligns
        /// every field after the change.
        /// </summary>
        public CategoryPeriodStatisticsParcelable(Parcel pc)
        {
            Uid = pc.ReadString();
            Name = pc.ReadString();
            Amount = pc.ReadDouble();
            AmountDescription = pc.ReadString();
            Percent = pc.ReadDouble();
            PercentForPie = pc.ReadDouble();
            ColorIndex = pc.ReadInt();
            ColorHex = pc.ReadString();
        }

        /// <summary>
        /// ExportField publishes this method's result as the static Java field CREATOR, which
        /// Android looks up by that name when it unparcels this type.
        /// </summary>
        [ExportField("CREATOR")]
        public static GenericParcelableCreator<CategoryPeriodStatisticsParcelable> GetCreator()
        {
            return _creator;
        }

        int IParcelable.DescribeContents()
        {
            // Zero means the parcel holds no special contents such as file descriptors.
            return 0;
        }

        void IParcelable.WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteString(Uid);
            dest.WriteString(Name);
            dest.WriteDouble(Amount);
            dest.WriteString(AmountDescription);
            dest.WriteDouble(Percent);
            dest.WriteDouble(PercentForPie);
            dest.WriteInt(ColorIndex);
            dest.WriteString(ColorHex);
        }

        /// <summary>
        /// Amount and percentages are stored as double for parceling, and FromParcel converts them
        /// back with Convert.ToDecimal. The color's ToString text is later given to
        /// Color.ParseColor, so it must be in a form ParseColor accepts.
        /// </summary>
        private static CategoryPeriodStatisticsParcelable FromObject(CategoryPeriodStatistics obj)
        {
            return new CategoryPeriodStatisticsParcelable
            {
                Uid = obj.Uid,
                Name = obj.Name,
                Amount = Convert.ToDouble(obj.Amount),
                AmountDescription = obj.AmountDescription,
                Percent = Convert.ToDouble(obj.Percent),
                PercentForPie = Convert.ToDouble(obj.PercentForPie),
                ColorIndex = obj.ColorIndex,
                ColorHex = obj.Color.ToString()
            };
        }

        /// <summary>
        /// Only the R, G and B channels of the parsed color reach the domain Color, so any alpha is
        /// dropped. ParseColor throws on text it cannot parse.
        /// </summary>
        private static CategoryPeriodStatistics FromParcel(CategoryPeriodStatisticsParcelable parcel)
        {
            Android.Graphics.Color color = Android.Graphics.Color.ParseColor(parcel.ColorHex);
            return new CategoryPeriodStatistics
            {
                Uid = parcel.Uid,
                Name = parcel.Name,
                Amount = Convert.ToDecimal(parcel.Amount),
                AmountDescription = parcel.AmountDescription,
                Percent = Convert.ToDecimal(parcel.Percent),
                PercentForPie = Convert.ToDecimal(parcel.PercentForPie),
                ColorIndex = parcel.ColorIndex,
                Color = new EvdeRen.Data.Common.Color(color.R, color.G, color.B)
            };
        }

        /// <summary>
        /// The array has the list's length and keeps its order. A null list throws at
        /// substat.Count.
        /// </summary>
        public static IParcelable[] ToParcelableArray(List<CategoryPeriodStatistics> substat)
        {
            var result = new IParcelable[substat.Count];
            int index = 0;
            foreach (var item in substat)
            {
                result[index] = FromObject(item);
                index++;
            }
            return result;
        }

        public static List<CategoryPeriodStatistics> ToCategoryList(IParcelable[] parcelableArray)
        {
            var result = new List<CategoryPeriodStatistics>();
            for (int i = 0; i < parcelableArray.Length; i++)
            {
                // Elements that are null or of another type are skipped, so the result can be
                // shorter than the input array.
                var parcelable = parcelableArray[i] as CategoryPeriodStatisticsParcelable;
                if (parcelable != null)
                {
                    result.Add(FromParcel(parcelable));
                }
            }
            return result;
        }
    }
}
