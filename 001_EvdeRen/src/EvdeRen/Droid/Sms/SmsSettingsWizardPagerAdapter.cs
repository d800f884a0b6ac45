/*
 * Supplies the three wizard pages (account, bank and card number) to a pager, using the activity's
 * support fragment manager. GetItem builds each page with empty arguments. InstantiateItem records
 * whichever fragment the base class returns in _registeredFragments, so callers can reach a live
 * page through GetFragmentTag. DestroyItem clears that record.
 */
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Java.Lang;
using Object = Java.Lang.Object;

namespace EvdeRen.Droid.Sms
{
    public class SmsSettingsWizardPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// Indexed by page position; a slot is null until its page is instantiated and again after
        /// the page is destroyed.
        /// </summary>
        private Fragment[] _registeredFragments;

        private readonly int _count = 3;

        public SmsSettingsWizardPagerAdapter(SmsSettingsWizardActivity activity)
            : base(activity.SupportFragmentManager)
        {
            _registeredFragments = new Fragment[_count];
        }

        public override int Count => _count;

        public override Fragment GetItem(int position)
        {
            var frag = new Fragment();

            switch (position)
            {
                case 0:
                    frag = SmsSettingsWizardAccountFragment.NewInstance("");
                    break;
                case 1:
                    frag = SmsSettingsWizardBankFragment.NewInstance("");
                    break;
                case 2:
                    frag = SmsSettingsWizardNumberFragment.NewInstance("", "");
                    break;
            }

            return frag;
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            // The base class may reattach an existing fragment instead of calling GetItem, so the
            // page is recorded here rather than in GetItem.
            var fragment = (Fragment)base.InstantiateItem(container, position);
            _registeredFragments[position] = fragment;

            return fragment;
        }

        public override void DestroyItem(View container, int position, Object objectValue)
        {
            _registeredFragments[position].Dispose();
            _registeredFragments[position] = null;

            base.DestroyItem(container, position, objectValue);
        }

        /// <summary>
        /// Returns null for a page that is not currently instantiated; a position outside 0–2
        /// throws IndexOutOfRangeException.
        /// </summary>
        public Fragment GetFragmentTag(int pos)
        {
            return _registeredFragments[pos];
        }
    }
}
