/*
 * Supplies the navigation drawer's rows. A fixed list of entries is built and then trimmed using
 * the web gift manager, the SMS service's check for the device language and the license manager.
 * Last, a profile row is put at the top, but only while a sync email is stored. Rows are drawn
 * through a recycled view holder that sets text and icon and hides the badge and lock views. Each
 * rebuild replaces the list, so a rate-us row removed earlier returns until RemoveRateUsIfNeeded
 * runs again.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid;
using EvdeRen.Droid.Classes._Activities.MainScreen;
using EvdeRen.Droid.MainScreen;
using EvdeRen.Data;
using EvdeRen.Logic;
using AndroidX.AppCompat.App;
using Java.Util;
using Logic.Promo;
using Utils;
using ILicenseManager = EvdeRen.Logic.License.ILicenseManager;
using System;
using System.Collections.Generic;
using EvdeRen.Logic.Sms;
using Console = System.Console;

namespace EvdeRen.Droid
{
    public class NavigationDrawerListAdapter : BaseAdapter<SettingsItem>
    {
        List<SettingsItem> _items;
        AppCompatActivity _context;

        /// <summary>
        /// Kept as one instance so UpdateProfile can find and remove it with Contains and Remove,
        /// which compare SettingsItem by reference because the class has no Equals override.
        /// </summary>
        SettingsItem _profileItem;
        private readonly ILicenseManager licenseManager;
        private readonly IWebGiftManager webGiftManager;

        /// <summary>
        /// Resolves both managers before InitItems runs, since InitItems queries them; the profile
        /// row is built first because InitItems ends with UpdateProfile.
        /// </summary>
        public NavigationDrawerListAdapter(AppCompatActivity context)
        {
            licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            webGiftManager = IoCContainer.Container.Resolve<IWebGiftManager>();

            _context = context;

            _profileItem = new SettingsItem()
            {
                DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconProfile),
                Text = Text.Current.Profile,
                Item = DrawerItemEnum.Profile
            }; 
            InitItems();
        }

        public override long GetItemId(int position)
        {
            // Ids are list positions, so they shift whenever a row is removed or the profile row
            // is inserted.
            return position;
        }

        public override SettingsItem this[int index]
        {
            get
            {
                return _items[index];
            }
        }

        public override int Count
        {
            get
            {
                return _items.Count;
            }
        }


        /// <summary>
        /// Drops the rate-us row only once the popup has been shown; FindIndex returns -1 when the
        /// row is already gone, so repeated calls do nothing.
        /// </summary>
        public void RemoveRateUsIfNeeded()
        {
            if (IoCContainer.Container.Resolve<ISettingsService>().IsRateUsPopupShown)
            {
                var index = _items.FindIndex(item => item.Item == DrawerItemEnum.RateUs);
                if (index != -1)
                {
                    _items.RemoveAt(index);
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Rebuilds every row from the current settings, localized text and managers, then writes
        /// the rebuild time in milliseconds to the console.
        /// </summary>
        public void ReInitItems()
        {
            var stopWatch = System.Diagnostics.Stopwatch.StartNew();

            InitItems();
            NotifyDataSetChanged();
            stopWatch.Stop();

            Console.WriteLine($" NavigationDrawerListAdapter reinit ms = {stopWatch.ElapsedMilliseconds}");
        }

        void InitItems()
        {
            // Base order before trimming: feed, day check, statistics, history, web gift, rate us,
            // SMS, settings, help.
            _items = new List<SettingsItem>
            {
                new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconFeed),
                    Text = Text.Current.Feed,
                    Item = DrawerItemEnum.Feed
                },
                 new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconDayCheck),
                    Text = Text.Current.SpendingsForDay,
                    Item = DrawerItemEnum.DayCheck
                },
                 new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconStatistics),
                    Text = Text.Current.Statistics,
                    Item = DrawerItemEnum.PieStat
                },
                new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconHistory),
                    Text = Text.Current.SpendingsHistory,
                    Item = DrawerItemEnum.History
                },
                new SettingsItem()
                {
                    DrawableId = Resource.Drawable.gift,
                    Text = Text.Current.GiftLeftMenuGetIt,
                    Item = DrawerItemEnum.GetWebGift
                },
                new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconRateUs),
                    Text = Text.Current.RateUs,
                    Item = DrawerItemEnum.RateUs
                },
                new SettingsItem()
                {
                    DrawableId = Text.Language == "ru"
                        ? AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconElbeza)
                        : AttributeHelper.GetDrawableIdFromAttribute(
                            _context, Resource.Attribute.iconAlnonor),
                    Text = Text.Current.SmsToolBarTitle,
                    Item = DrawerItemEnum.Sms
                },
                new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconSettings),
                    Text = Text.Current.Settings,
                    Item = DrawerItemEnum.Settings
                },
                new SettingsItem()
                {
                    DrawableId = AttributeHelper.GetDrawableIdFromAttribute(_context, Resource.Attribute.iconFeed),
                    Text = Text.Current.Help,
                    Item = DrawerItemEnum.Help
                }
            };
            // Each trim step looks up the row by its enum value and removes it only when found, so
            // the three checks do not depend on each other's order; for example, the gift row goes
            // whenever the web gift manager says not to show it.
            if (!this.webGiftManager.NeedShowGiftInLeftMenu())
            {
                var index = _items.FindIndex(item => item.Item == DrawerItemEnum.GetWebGift);
                if (index != -1)
                {
                    _items.RemoveAt(index);
                    NotifyDataSetChanged();
                }
            }
            // SMS availability is judged by the device's default locale language, not by
            // Text.Language, which picks the SMS icon.
            if (!IoCContainer.Container.Resolve<ISmsService>().IsSmsFeatureAvailable(Locale.Default.Language))
            {
                var index = _items.FindIndex(item => item.Item == DrawerItemEnum.Sms);
                if (index != -1)
                {
                    _items.RemoveAt(index);
                    NotifyDataSetChanged();
                }
            }

            // license check (PLATINUM)
			if (!licenseManager.HasPlatinumLicense){
				var index = _items.FindIndex(item => item.Item == DrawerItemEnum.SupportChat);
				if (index != -1){
					_items.RemoveAt(index);
					NotifyDataSetChanged();
				}
			}

            // Must come last: the list was just replaced, so the profile row is inserted again at
            // index 0 after all trimming.
            UpdateProfile();
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            SettingsItem item = _items[position];

            // A row view is inflated only when no recycled one is offered; its child views are
            // looked up once and cached in the tag wrapper.
            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.NavigationDrawerListItemView, null);

                TextView textView = convertView.FindViewById<TextView>(Resource.Id.settings_text_view);
                BaseIndicatorView indicator = convertView.FindViewById<BaseIndicatorView>(Resource.Id.main_menu_indicator);
                ImageView platinumLockIcon = convertView.FindViewById<ImageView>(Resource.Id.main_menu_platinum_lock_icon);

                var viewHolder = new SettignsItemViewHolder(textView, indicator, item.Item, platinumLockIcon);

                convertView.Tag = new JavaObjectWrapper<SettignsItemViewHolder>(viewHolder);
            }

            SettignsItemViewHolder holder = (convertView.Tag as JavaObjectWrapper<SettignsItemViewHolder>).Value;

            // Every field is set again on each call because a recycled view may have been built
            // for a different row.
            holder.Index = item.Item;
            holder.TextView.Text = item.Text;
            holder.TextView.SetCompoundDrawablesWithIntrinsicBounds(item.DrawableId, 0, 0, 0);

            // The badge and the platinum lock are hidden on every row, whatever the item.
            holder.Indicator.Visibility = ViewStates.Gone;
            holder.PlatinumLockIcon.Visibility = ViewStates.Gone;

            return convertView;
        }

        public void UpdateProfile()
        {
            // A null or empty sync email counts as not synced; once an address is stored, the
            // profile row goes to position 0 and every other row moves down by one.
            if (string.IsNullOrEmpty(IoCContainer.Container.Resolve<ISettingsService>().EmailForSync))
            {
                //User have been not sync
                if (_items.Contains(_profileItem))
                {
                    //Remove
                    _items.Remove(_profileItem);
                }
            }
            else
            {
                //User have been sync
                if (!_items.Contains(_profileItem))
                {
                    //Add
                    _items.Insert(0, _profileItem);
                }
            }
            // Notifies even when nothing changed, so the list redraws on each call.
            NotifyDataSetChanged();
        }
    }


    /// <summary>
    /// Caches a row's child views and its drawer item, so GetView can refill a recycled row without
    /// new FindViewById lookups.
    /// </summary>
    public class SettignsItemViewHolder
    {
        public DrawerItemEnum Index { get; set; }
        public TextView TextView { get; set; }
        public BaseIndicatorView Indicator { get; set; }
        public ImageView PlatinumLockIcon { get; set; }

        public SettignsItemViewHolder(TextView textView, BaseIndicatorView indicator, DrawerItemEnum index, ImageView lockIconView)
        {
			Indicator = indicator;
            TextView = textView;
            Index = index;
            PlatinumLockIcon = lockIconView;
        }
    }

    /// <summary>
    /// Plain data for one drawer row: the icon drawable resource, the label and the drawer action
    /// it stands for.
    /// </summary>
    public class SettingsItem
    {
        public int DrawableId { get; set; }
        public string Text { get; set; }
        public DrawerItemEnum Item { get; set; }
    }
}
