/*
 * Shows the tags for one category as a list, with a check mark on the selected ones. The user can
 * pick a tag, add one by name, or delete one with a long press. The category uid and the selected
 * tag uids come in through the launching intent. Picking or adding a tag marks it as the
 * category's favourite and finishes with Ok, while Back finishes with Canceled. Both results carry
 * the uids of tags deleted during this visit, so the caller can drop them from its own selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using EvdeRen.Droid.Logic.Tags;
using EvdeRen.Logic;
using EvdeRen.Logic.Tags;
using Text = EvdeRen.Data.Text;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid.AddTags
{
    [Activity(Name = "com.torrovan.evderen.material.EditTagsActivityNew", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(AddTransactionActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.AddTransactionActivity")]
    public class EditTagsActivityNew : CustomActivity
    {
        private ITagControllerNew _tagController;
        private string _categoryUid;
        /// <summary>
        /// Filled from the intent extra, or empty when the extra is absent. It only decides which
        /// names get the check mark, and entries are removed when their tag is deleted.
        /// </summary>
        private HashSet<string> _selectedTagUids;
        /// <summary>
        /// Collects the ids of tags deleted on this screen. CreateResultIntent returns them with
        /// both the Ok and the Canceled result.
        /// </summary>
        private readonly List<string> _unselectedTagUids = new List<string>();
        private List<TagPresentationModel> _tags;
        private ListView _tagsList;
        private EditText _newTagEdit;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.edit_tags);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.Edit;

            _tagController = IoCContainer.Container.Resolve<ITagControllerNew>();
            _categoryUid = Intent.GetStringExtra("EditSubcategoriesExtra_CategoryUid");
            _selectedTagUids = new HashSet<string>(Intent.GetStringArrayExtra("selected_tag_uids") ?? new string[0]);

            _newTagEdit = FindViewById<EditText>(Resource.Id.new_tag_edit);
            _newTagEdit.Hint = Text.Current.Name;
            FindViewById<ImageButton>(Resource.Id.add_tag_btn).Click += OnAddTagClick;

            _tagsList = FindViewById<ListView>(Resource.Id.tags_list);
            // Both handlers index _tags by position. This works because UpdateList builds the
            // adapter's names from the same list in the same order.
            _tagsList.ItemClick += (sender, e) => FinishWithTag(_tags[e.Position]);
            _tagsList.ItemLongClick += (sender, e) => DeleteTag(_tags[e.Position]);
            UpdateList();
        }

        private void UpdateList()
        {
            _tags = _tagController.GetTagsPresentation(_categoryUid).ToList();
            // For example, a selected tag named Food is displayed as "✓ Food". The mark is display
            // text only and is never stored.
            var names = _tags.Select(t => _selectedTagUids.Contains(t.Id) ? "✓ " + t.Name : t.Name).ToList();
            _tagsList.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, names);
        }

        private void OnAddTagClick(object sender, EventArgs e)
        {
            var name = _newTagEdit.Text?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // An existing name is looked up among this category's tags by exact, case-sensitive
            // match. If Exist reports the name but this category's list has no tag with it, tag
            // stays null and the tap does nothing.
            var tag = _tagController.Exist(name)
                ? _tagController.GetTagsPresentation(_categoryUid).FirstOrDefault(t => t.Name == name)
                : _tagController.Create(name);
            if (tag != null)
            {
                FinishWithTag(tag);
            }
        }

        private void DeleteTag(TagPresentationModel tag)
        {
            DialogHelper.ShowAlert(this, string.Format(Text.Current.DeleteMessage, tag.Name), string.Empty, Text.Current.Delete, Text.Current.CancelButton, string.Empty, action =>
            {
                if (action != ActionButtonEnum.Positive)
                {
                    return;
                }
                _tagController.Delete(tag.Id);
                _selectedTagUids.Remove(tag.Id);
                _unselectedTagUids.Add(tag.Id);
                UpdateList();
            });
        }

        private void FinishWithTag(TagPresentationModel tag)
        {
            _tagController.SetFavorite(_categoryUid, new[] { tag.Id });
            var data = CreateResultIntent();
            data.PutExtra("tag_favourite_uid", tag.Id);
            SetResult(Result.Ok, data);
            Finish();
        }

        private Intent CreateResultIntent()
        {
            var data = new Intent();
            data.PutExtra("unselected_tag_uids", _unselectedTagUids.ToArray());
            return data;
        }

        public override void OnBackPressed()
        {
            // Going back still reports deletions, so the caller learns which tags vanished even
            // when no tag was picked.
            SetResult(Result.Canceled, CreateResultIntent());
            base.OnBackPressed();
        }
    }
}
