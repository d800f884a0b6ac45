/*
 * Lets the user pick a category icon and returns the chosen icon name to the screen that opened
 * it. OnCreate reads the category type from the launching intent, asks the icon names factory for
 * that type's names, and shows them in a grid through the nested adapter. The adapter and the
 * click handler share one list, so a clicked grid position picks the same name that was drawn
 * there. The name goes back as an activity result with Result.Ok, and the screen then closes.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;
using Logic.Categories;
using Text = EvdeRen.Data.Text;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.ChooseIconActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(EditCategoryActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.EditCategoryActivity")]
    public class ChooseIconActivity : CustomActivity
    {
        /// <summary>
        /// Filled once in OnCreate and handed to the adapter as the same instance, which keeps
        /// click positions and drawn positions aligned.
        /// </summary>
        private List<string> _icons;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.choose_icon);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.Icon;

            // A launch without this extra falls back to Expense, so the grid then shows expense
            // icons.
            var categoryType = (CategoryType)Intent.GetIntExtra("ChooseIconExtra_CategoryType", (int)CategoryType.Expense);
            _icons = IoCContainer.Container.Resolve<ICategoryIconNamesFactory>().FromType(categoryType).GetIcons().ToList();

            var grid = FindViewById<GridView>(Resource.Id.icons_grid);
            grid.Adapter = new IconsAdapter(this, _icons, categoryType);
            grid.ItemClick += (sender, e) =>
            {
                var data = new Intent();
                // The result carries only the icon name, under this key.
                data.PutExtra("ChooseIconResultExtra_Icon", _icons[e.Position]);
                SetResult(Result.Ok, data);
                Finish();
            };
        }

        /// <summary>
        /// Turns each icon name into an image resource for the category type given at construction.
        /// </summary>
        private class IconsAdapter : BaseAdapter<string>
        {
            private readonly Context _context;
            private readonly List<string> _icons;
            private readonly CategoryType _categoryType;

            public IconsAdapter(Context context, List<string> icons, CategoryType categoryType)
            {
                _context = context;
                _icons = icons;
                _categoryType = categoryType;
            }

            public override string this[int position] => _icons[position];

            public override int Count => _icons.Count;

            /// <summary>
            /// Item ids are simply the positions.
            /// </summary>
            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Reuses a recycled ImageView when the grid passes one and otherwise builds a new
                // one; either way the image is set again for this position.
                var imageView = convertView as ImageView ?? new ImageView(_context);
                imageView.SetImageResource(Icons.GetIconResourceId(_icons[position], _categoryType));
                return imageView;
            }
        }
    }
}
