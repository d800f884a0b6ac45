/*
 * Lets the user choose which categories of one type, income or expense as passed in the intent,
 * stay free, up to a fixed maximum, and then saves that choice. The activity reads the type and
 * builds BlockCategoryListViewAdapter, which loads the candidate categories and the maximum from
 * the limits object for that type and keeps the selection list. Each tap toggles a row and
 * refreshes the counter label and the done icon. Done succeeds only when exactly the maximum is
 * chosen: every candidate is first marked not free, then the chosen ones are marked free. The
 * full-version button opens the premium screen, and an Ok result from it closes this activity too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Premium;
using Evderen.Services.CommonLogic.Enums;
using Logic.Categories;

namespace EvdeRen.Droid.Premium
{
    [Activity(Name = "com.torrovan.evderen.material.BlockCategoryActivity",
        Theme = "@style/ThemeLight",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        ParentActivity=typeof(MainScreenActivity)
      )]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity" )]
    public class BlockCategoryActivity : CustomActivity
    {
        private TextView _headerText;
        private TextView _mainText;
        private TextView _selectedTextView;
        private ListView _categoriesListView;
        private ImageButton _buttonDone;
        private BlockCategoryListViewAdapter _adapter;
        /// <summary>
        /// Set once in InitUI from the intent extra; if the extra is missing this is the enum value
        /// cast from 0.
        /// </summary>
        private CategoryType _categoryType;
        private ICategoryUiController _categoryUiController;
        private ICategoryLimitsFactory categoryLimitsFactory;
        private IPremiumActivityIntentFactory premiumActivityIntentFactory;

        /// <summary>
        /// The controllers are resolved after InitUI, which is fine because they are used only in
        /// click handlers, and those cannot fire before OnCreate returns.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.category_block_select);
            InitUI();
            _categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
            categoryLimitsFactory = IoCContainer.Container.Resolve<ICategoryLimitsFactory>();
            premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
        }

        void InitUI()
        {
            _categoryType = (CategoryType)Intent.GetIntExtra("bloc_category_type", 0);
            _headerText = FindViewById<TextView>(Resource.Id.textHeader);
            _mainText = FindViewById<TextView>(Resource.Id.textView1);
            _selectedTextView = FindViewById<TextView>(Resource.Id.textSelected);
            _categoriesListView = FindViewById<ListView>(Resource.Id.categoriesList);
            _buttonDone = FindViewById<ImageButton>(Resource.Id.buttonDone);
            _buttonDone.Click += DoneButtonClicked;
            var backButton = FindViewById<ImageButton>(Resource.Id.buttonBack);
            backButton.Click += (sender, e) =>
                {
                    Finish();
                };           
            var buttonCurrent = FindViewById<Button>(Resource.Id.buttonFullVersion);
            buttonCurrent.Text = Text.Current.FullVersionLbl;
            buttonCurrent.Click += (sender, e) =>
            {
                // The request code is not checked on return; OnActivityResult finishes on any Ok
                // result.
                var intent = premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.openBudgetSelectScreen);
                StartActivityForResult(intent, 9999);
            };
            // The adapter constructor fetches both the candidate list and MaxChosenCategories, so
            // the labels below that use the maximum must come after this line.
            _adapter = new BlockCategoryListViewAdapter(this, _categoryType);
            _categoriesListView.Adapter = _adapter;
            _categoriesListView.ItemClick += OnListItemClick;
            // The blue icon marks an incomplete selection, which matches the empty starting
            // selection.
            _buttonDone.SetImageResource(Resource.Drawable.check_done_img_blue);

            _headerText.Text = Text.Current.NoPremiumLbl;
            // For any type other than Income or Expense, both labels keep the text from the
            // layout.
            if(_categoryType == CategoryType.Income)
            {
                _mainText.Text = Text.Current.ChooseIncomeLbl;
                _selectedTextView.Text = Text.Current.IncomesChoosenLbl;
            }
            if (_categoryType == CategoryType.Expense)
            {
                // Only the expense prompt embeds the maximum, through a format placeholder in the
                // localized string.
                _mainText.Text = string.Format(Text.Current.ChooseExpenseLbl, _adapter.MaxChosenCategories);
                _selectedTextView.Text = Text.Current.ExpensesChoosenLbl;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                Finish();
            }
        }

        void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            _adapter.ToogleCategory(e.Position, e.View);

            string localizedLbl = ((_categoryType == CategoryType.Income) ? Text.Current.IncomesChoosenLbl : Text.Current.ExpensesChoosenLbl);
            // Appends the counter to the label, e.g. 2 chosen of a maximum of 5 gives the label
            // followed by "2/5"; before the first tap the label has no counter.
            _selectedTextView.Text = string.Format(localizedLbl + "{0}/{1}", _adapter.GetChosenCount(), _adapter.MaxChosenCategories);
            // The icon switches only at exact equality; e.g. with a maximum of 3 the third pick
            // switches it, and removing any pick switches it back to blue.
            if(_adapter.GetChosenCount()==_adapter.MaxChosenCategories)
            {
                _buttonDone.SetImageResource(Resource.Drawable.check_done_img);
            }else
            {
                _buttonDone.SetImageResource(Resource.Drawable.check_done_img_blue);
            }
        }       

        void DoneButtonClicked(object sender, EventArgs e)
        {
            // Null means the count is not exactly the maximum.
            List<Category> key = _adapter.GetSelectedCategories();
            if (key != null)
            {
                var allFreeCategories = categoryLimitsFactory.FromType(_categoryType).GetCategoriesToBlock().ToList();

                // The order matters: clearing all candidates first and then freeing the chosen
                // ones leaves exactly the selection free, while the reverse order would clear the
                // categories just freed wherever they appear in both lists.
                _categoryUiController.SetCategoriesFree(allFreeCategories, false);
                _categoryUiController.SetCategoriesFree(key, true);

                Finish();
            }else
            {
                DialogHelper.ShowOkAlert(this, Text.Current.NotEnoughCategoriesAlert, "");
            }
        }
    }

    /// <summary>
    /// Supplies the candidate rows and keeps a capped selection; a row shows that it is selected by
    /// its check box being visible, not by the checked state.
    /// </summary>
    class BlockCategoryListViewAdapter : BaseAdapter<Category>
    {
        List<Category> _categories;
        List<Category> _selectedCategories;
        Activity _context;
        ICategoryUiController _categoryController;
        CategoryType _viewType;
        int _maxChosenCategories;
        ICategoryLimitsFactory _categoryLimitsFactory;

        public int MaxChosenCategories
        {
            get { return _maxChosenCategories; }
        }

        public int GetChosenCount()
        {
            return _selectedCategories.Count;
        }

        /// <summary>
        /// Returns the adapter's own list, not a copy, and only when the count equals the maximum;
        /// any shorter selection gives null, so a maximum of 0 returns the empty list.
        /// </summary>
        public List<Category> GetSelectedCategories()
        {
            if(_selectedCategories.Count==_maxChosenCategories)
            {
                return _selectedCategories;
            }
            return null;
        }

        public BlockCategoryListViewAdapter(Activity context, CategoryType type)
        {
            this._context = context;
            this._categoryController = IoCContainer.Container.Resolve<ICategoryUiController>();
            _categoryLimitsFactory = IoCContainer.Container.Resolve<ICategoryLimitsFactory>();
            this._categories = new List<Category>();
            this._selectedCategories = new List<Category>();

            var categoryLimit = _categoryLimitsFactory.FromType(type);

            this._viewType = type;
                      
            this._categories = categoryLimit.GetCategoriesToBlock().ToList();

            this._maxChosenCategories = categoryLimit.GetMaxFreeCategoriesCount();
        }

        /// <summary>
        /// Row ids are just positions, since the list is fixed after construction.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Category this[int index]
        {
            get { return _categories[index]; }
        }

        public override int Count
        {
            get { return _categories.Count; }
        }

        /// <summary>
        /// Reuses convertView when given, so every per-row property (text, coin, check box
        /// visibility) is set again here to clear state left from another position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view;
            if (convertView != null)
            {
                view = convertView;
            }
            else
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.row_category_block, null);
            }

            view.Tag = position;
            var txtName = view.FindViewById<TextView>(Resource.Id.textView);
            var light = TypeFaces.GetTypeFace(_context, "Roboto-Medium.ttf");
            txtName.Typeface = light;
            txtName.SetText(_categories[position].Name, TextView.BufferType.Normal);
            view.FindViewById<DisplayCoinView>(Resource.Id.displayCoinView1).SetCategory(_categories[position], ExpenseColor.Free, false);

            CheckBox checkBox = view.FindViewById<CheckBox>(Resource.Id.checkBox1);
            // The check box is always checked, so a visible box always looks ticked and hiding it
            // is what shows "not selected".
            checkBox.Visibility = _selectedCategories.Contains(_categories[position])?Android.Views.ViewStates.Visible:Android.Views.ViewStates.Gone;
            
            checkBox.Checked = true;
            return view;
        }

        /// <summary>
        /// Updates the tapped row's view directly, so the change shows without redrawing the list;
        /// an unselected item tapped when the selection is full is ignored.
        /// </summary>
        public void ToogleCategory(int index, View view)
        {
            var key = _categories[index];

            var checkBox = view.FindViewById<CheckBox>(Resource.Id.checkBox1);
            checkBox.Checked = true;

            if (_selectedCategories.Contains(key))
            {
                checkBox.Visibility = Android.Views.ViewStates.Gone;
                _selectedCategories.Remove(key);
            }else
            {
                // This cap keeps the count from going past the maximum, which DoneButtonClicked
                // relies on for its equality test.
                if(_selectedCategories.Count<_maxChosenCategories)
                {
                    checkBox.Visibility = Android.Views.ViewStates.Visible;
                    _selectedCategories.Add(key);
                }
            }
        }
    }
}
