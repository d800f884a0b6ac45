/*
 * Shows a category's tags as a horizontal strip of check boxes and keeps SelectedTags in step with
 * what the user picks. SetCategory rebuilds the strip: transaction tags come first, then earlier
 * selections that still resolve for the category, then the category's other tags unchecked. Check
 * box clicks and the add/edit button both check the license first and open the premium screen when
 * there is none. The add and remove events let the owner mirror changes into the transaction, and
 * the edit screen's result prunes SelectedTags and may add one tag.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid.Premium;
using EvdeRen.Data;
using EvdeRen.Droid.AddTags;
using Java.Lang;
using AlertDialog = Android.App.AlertDialog;
using EvdeRen.Logic;
using EvdeRen.Logic.Tags;
using EvdeRen.Droid.Logic.Tags;
using System.Linq;
using EvdeRen.Logic.License;

namespace EvdeRen.Droid
{
	public class TagsScrollView : LinearLayout
	{
		HorizontalScrollView scrollView;
		public string CategoryUid { get; private set; }
		/// <summary>
		/// Filtered rather than reset by SetCategory, so selections carry over to a new category if
		/// they still resolve there.
		/// </summary>
		public List<TagPresentationModel> SelectedTags { get; private set; }
		ImageButton addEditBtn;
		/// <summary>
		/// Every tag drawn in the strip, selected ones first; rebuilt on each SetCategory.
		/// </summary>
		List<TagPresentationModel> tags;
		ITagControllerNew tagController;
		IPremiumActivityIntentFactory premiumActivityIntentFactory;

		/// <summary>
		/// Each event starts with an empty delegate so it can be raised without a null check;
		/// TagStateChangedHasHandler counts on that extra entry.
		/// </summary>
		public event Action<string, bool> TagStateChanged = delegate { };
		public event Action<string> RemoveTagFromTransaction = delegate { };
		public event Action<string> AddTagToTransaction = delegate { };

		public TagsScrollView(Context context)
			: base(context)
		{
			Initialize();
		}

		public TagsScrollView(Context context, Android.Util.IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public TagsScrollView(Context context, Android.Util.IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
			premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
			tagController = IoCContainer.Container.Resolve<ITagControllerNew>();
			var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TagScrollView, this);

			scrollView = FindViewById<HorizontalScrollView>(Resource.Id.TagScrollView);
			SelectedTags = new List<TagPresentationModel>();
			addEditBtn = FindViewById<ImageButton>(Resource.Id.EditTagsImgBtn);
			addEditBtn.Click += (sender, e) =>
				{
					// The license is resolved on every click, so a change of license takes effect
					// without rebuilding the view.
					if (!IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
					{
						var intent = premiumActivityIntentFactory.Create(Context, EvdeRen.Premium.PremiumFromScreenEnum.transactionTags);
						Context.StartActivity(intent);
						return;
					}
					var intentObj = new Intent(Context, typeof(EditTagsActivityNew));
					intentObj.PutExtra("EditSubcategoriesExtra_CategoryUid", CategoryUid);
					// Passes the current selection so the edit screen can show which tags are
					// already picked.
					intentObj.PutExtra("selected_tag_uids", SelectedTags.Select(t => t.Id).ToArray());
					
					(this.Context as CustomActivity).StartForResult(intentObj, (CustomActivity.ActivityResultCallback)delegate(Android.App.Result resultCode, Intent resultIntent)
					{
						// Runs before the result code is checked, so removals reported by the edit
						// screen apply even when it does not return Ok.
						RemoveDeletedTags(resultIntent);
						
						if (resultCode == Android.App.Result.Ok) 
						{
							string tagUid = resultIntent.GetStringExtra("tag_favourite_uid");
							var tag = tagController.GetPresentation(tagUid, CategoryUid);
							if (tag == null)
								return;
							
							// Skips a tag matching a selected one by id or by name. The strip is
							// not redrawn here and AddTagToTransaction is not raised, so the new
							// tag shows only after the next SetCategory.
							if (SelectedTags.FindIndex(t => t.Id == tag.Id) == -1 && SelectedTags.FindIndex(t=>t.Name == tag.Name) == -1)
								SelectedTags.Add(tag);
						}
					});
				};
		}

		/// <summary>
		/// Removes each returned uid found in SelectedTags and raises RemoveTagFromTransaction for
		/// it; a missing extra or unknown uids change nothing.
		/// </summary>
		void RemoveDeletedTags(Intent resultIntent)
		{
			var tagUidsApiInt = resultIntent.GetStringArrayExtra("unselected_tag_uids");
			if (tagUidsApiInt != null)
			{
				foreach (string tagUid in tagUidsApiInt)
				{
					var tagIndex = SelectedTags.FindIndex(t => t.Id == tagUid);
					if (tagIndex != -1)
					{
						SelectedTags.RemoveAt(tagIndex);
						RemoveTagFromTransaction(tagUid);
					}
				}
			}
		}

		/// <summary>
		/// Unlike RemoveDeletedTags, raises no event and leaves the check boxes as they are.
		/// </summary>
		public void UnselectTags(List<string> tagUids)
		{
			foreach (var tagUid in tagUids) {
				var tagIndex = SelectedTags.FindIndex (t => t.Id == tagUid);
				if (tagIndex != -1) {
					SelectedTags.RemoveAt (tagIndex);
				}
			}
		}
	    
		/// <summary>
		/// Example: transaction ids [A, B], earlier selection [B, C], category tags [A, C, D], all
		/// resolving. SelectedTags becomes [A, B, C] and the strip shows A, B, C, D with only D
		/// unchecked.
		/// </summary>
		public void SetCategory(string categoryUid, IEnumerable<string> transactionTagIds = null)
		{
			// Set first because GetPresentation and RefreshTagsFromDb look tags up by this
			// category.
			CategoryUid = categoryUid;
			tags = new List<TagPresentationModel>();
			var tagsTemp = tagController.GetTagScrollPresentation(categoryUid).ToList();
			var transactionTags = GetPresentation(transactionTagIds);
			SelectedTags = RefreshTagsFromDb(SelectedTags).ToList();
			// The Where drops earlier selections whose id already came from the transaction, so
			// transaction instances come first and ids stay unique.
			SelectedTags = transactionTags.Union(SelectedTags.Where(t => transactionTags.FindIndex(st => st.Id == t.Id) == -1)).ToList();
			tags.AddRange(SelectedTags);
			tags.AddRange(tagsTemp.Where(t => SelectedTags.FindIndex(tps => tps.Id == t.Id) == -1));
			scrollView.RemoveAllViews();
			// With no tags at all, a placeholder text and the add icon replace the check boxes.
			if (tags.Count == 0)
			{
				var layout = new LinearLayout(Context);
				layout.SetGravity(GravityFlags.CenterVertical);
				var layoutParams = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent) { Weight = 1f };
				layout.LayoutParameters = layoutParams;
				var noTags = CreateAddTagsText();
				layout.AddView(noTags);
				scrollView.AddView(layout);
				addEditBtn.SetImageDrawable(Context.Resources.GetDrawable(Resource.Drawable.addtag));
			}
			else {
				var layout = new LinearLayout(Context)
				{
					Orientation = Orientation.Horizontal,
					LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)this.Resources.GetDimension(Resource.Dimension.new_transaction_tag_height))
				};
				layout.SetGravity(GravityFlags.CenterVertical);
				foreach (var tag in tags)
				{
					CheckBox checkBox = CreateCheckBox(tag);
					layout.AddView(checkBox);
					//Add tag from transaction if matching tag by id exists in tag presentation models
					checkBox.Checked |= SelectedTags.FindIndex(t => t.Id == tag.Id) != -1;
				}
				scrollView.AddView(layout);
				addEditBtn.SetImageDrawable(Context.Resources.GetDrawable(Resource.Drawable.edittags));
			}

			// Without a license the premium icon replaces whichever icon was set above.
			if (!IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
			{
				addEditBtn.SetImageDrawable(Context.Resources.GetDrawable(Resource.Drawable.premium));
			}
		}

		IEnumerable<TagPresentationModel> RefreshTagsFromDb(IEnumerable<TagPresentationModel> tagsToRefresh)
		{
			List<TagPresentationModel> refreshedList = new List<TagPresentationModel>();
			foreach (var t in tagsToRefresh)
			{
				// Uses the lookup only as an existence test and keeps the original instance;
				// unlike GetPresentation it does not check IsDeleted.
				if (tagController.GetPresentation(t.Id, CategoryUid) != null)
					refreshedList.Add(t);
			}

			return refreshedList;
		}

		List<TagPresentationModel> GetPresentation(IEnumerable<string> tagsFromTransaction = null)
		{
			List<TagPresentationModel> pMList = new List<TagPresentationModel>();
			if (tagsFromTransaction != null)
			{
				foreach (var tagId in tagsFromTransaction)
				{
					var pM = tagController.GetPresentation(tagId, CategoryUid);
					// Ids that do not resolve or belong to deleted tags are dropped.
					if (pM != null && !tagController.IsDeleted(pM.Id))
						pMList.Add(pM);
				}
			}
			return pMList;
		}

		TextView CreateAddTagsText()
		{
			var text = new TextView(Context);
			var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
			text.Gravity = GravityFlags.CenterVertical;
			text.LayoutParameters = layoutParams;
			text.SetPadding(MultipleScreens.DpToPx(15), 0, 0, 0);
			text.SetTypeface(TypeFaces.GetTypeFace(this.Context, "Roboto-Regular.ttf"), Android.Graphics.TypefaceStyle.Normal);
			text.SetTextSize(Android.Util.ComplexUnitType.Dip, 17);
			text.SetTextColor(Android.Graphics.Color.Rgb(207, 207, 207));
			text.Text = Text.Current.NoTags;
			return text;
		}

		CheckBox CreateCheckBox(TagPresentationModel tag)
		{
			// Inflated with no parent, so the layout params are set by hand below.
			var checkBox = (CheckBox)(((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.CheckBox, null));
			checkBox.Tag = tag.Id;
			checkBox.Text = tag.Name;
			var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins(MultipleScreens.DpToPx(5), 0, MultipleScreens.DpToPx(5), 0);
			checkBox.LayoutParameters = layoutParams;
			checkBox.Click += (sender, e) =>
				{
					if (!IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
					{
						// The click has already toggled the box, so it is unchecked again before
						// the premium screen opens.
						checkBox.Checked = false;
						var intent = premiumActivityIntentFactory.Create(this.Context, EvdeRen.Premium.PremiumFromScreenEnum.transactionTags);
						this.Context.StartActivity(intent);
						return;
					}
					if (checkBox.Checked)
					{
						AddTagToTransaction(tag.Id);
						// No duplicate check here; a box only becomes checked when its tag is not
						// selected, because selected tags are drawn checked.
						SelectedTags.Add(tag);
					}
					else {
						var tagIndex = SelectedTags.FindIndex(t => t.Id == tag.Id);
						if (tagIndex != -1) {
							RemoveTagFromTransaction(SelectedTags[tagIndex].Id);
							SelectedTags.RemoveAt(tagIndex);
						}
					}									
				};
			return checkBox;
		}

		public bool TagStateChangedHasHandler()
		{
			//the first handler is assigned on construct of TagsScrollView
			return TagStateChanged.GetInvocationList().Count() > 1;
		}
	}
}
