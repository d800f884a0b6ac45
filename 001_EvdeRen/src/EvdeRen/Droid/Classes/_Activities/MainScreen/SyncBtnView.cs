/*
 * Sync button for the main screen: an icon and a text showing sync progress, the last sync time or
 * a sign-in prompt. A click sends a user without a sync email to the login screen and otherwise
 * starts synchronization. The public methods let outside code refresh the text. Both route through
 * RunOnUi, which moves the update to the UI thread when the view sits in an activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Logic;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid.Classes._Activities.MainScreen
{
    public class SyncBtnView : LinearLayout
    {
        private TextView _syncText;

        public SyncBtnView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Used when the view is inflated from layout XML; this path builds the icon and text
        /// children.
        /// </summary>
        public SyncBtnView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);

            var icon = new ImageView(Context);
            icon.SetImageResource(Resource.Drawable.repeat_icon);
            AddView(icon);

            _syncText = new TextView(Context);
            // Leaves an 8 dp gap between icon and text.
            _syncText.SetPadding(MultipleScreens.DpToPx(8), 0, 0, 0);
            AddView(_syncText);

            Click += OnSyncClick;
        }

        private void OnSyncClick(object sender, EventArgs e)
        {
            // Clicks closer together than the given 500 are dropped.
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }

            if (string.IsNullOrEmpty(IoCContainer.Container.Resolve<ISettingsService>().EmailForSync))
            {
                Context.StartActivity(new Intent(Context, typeof(LoginActivity)));
                return;
            }

            // The state is read right after starting, so the text can switch to the in-progress
            // message at once.
            IoCContainer.Container.Resolve<ISynchronizationService>().Synchronize();
            ChangeSyncState();
        }

        public void ChangeSyncState()
        {
            RunOnUi(() =>
            {
                if (IoCContainer.Container.Resolve<ISynchronizationService>().IsRunning)
                {
                    _syncText.Text = Text.Current.SyncInProgress;
                }
                else
                {
                    ShowLastSyncTime();
                }
            });
        }

        public void DisplayLastSyncTime()
        {
            RunOnUi(ShowLastSyncTime);
        }

        private void ShowLastSyncTime()
        {
            var settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            var lastSync = settingsService.LocalSyncDate;
            // DateTime.MinValue marks a sync that never happened. Otherwise the time is converted
            // to local time and shown with the "g" pattern, short date plus short time in the app
            // culture.
            _syncText.Text = string.IsNullOrEmpty(settingsService.EmailForSync) || lastSync == DateTime.MinValue
                ? Text.Current.SignIn
                : lastSync.ToLocalTime().ToString("g", Text.CurrentCultureInfo);
        }

        /// <summary>
        /// Runs the action on the activity's UI thread when the context is an activity; otherwise
        /// it runs inline on the calling thread.
        /// </summary>
        private void RunOnUi(Action action)
        {
            if (Context is Activity activity)
            {
                activity.RunOnUiThread(action);
            }
            else
            {
                action();
            }
        }
    }
}
