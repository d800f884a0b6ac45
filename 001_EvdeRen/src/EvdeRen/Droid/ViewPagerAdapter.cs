/*
 * Supplies the welcome pager with six fixed pages, built once in the constructor. Pages one to
 * five take their title and text from Text.Current and use fixed drawables. The sixth takes its
 * text and image from the promo manager for the given context. GetItem wraps the page at a
 * position in a new SnippetFragment, which recognises the sixth page by its title and adds the
 * premium and login buttons.
 */
using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using EvdeRen.Data;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
	public class ViewPagerAdapter : FragmentPagerAdapter
	{
		/// <summary>
		/// Filled by CreateSnippets in the constructor, before any GetItem or Count call.
		/// </summary>
		private List<SnippetPage> _snippets;
		private IPromoManager _promoManager;

		public ViewPagerAdapter(Android.Content.Context context, FragmentManager fm) : base(fm)
		{
			// Resolved before CreateSnippets because the sixth page needs it.
			_promoManager = IoCContainer.Container.Resolve<IPromoManager>();
			this.CreateSnippets(context);
		}

		public override Fragment GetItem(int position)
		{
			// position is expected between 0 and Count - 1, since it indexes the list directly.
			return SnippetFragment.NewIntance(this._snippets[position]);
		}

		public override int Count
		{
			get
			{
				return this._snippets.Count;
			}
		}

		private void CreateSnippets(Android.Content.Context context)
		{
			this._snippets = new List<SnippetPage>();
			this._snippets.Add(new SnippetPage()
				{
					Title = Text.Current.SnippetTitle1,
					Text = Text.Current.SnippetMessage1,
					ImageDrawableId = Resource.Drawable.first_time_page_1_converge
				});
			this._snippets.Add(new SnippetPage()
				{
					Title = Text.Current.SnippetTitle2,
					Text = Text.Current.SnippetMessage2,
					ImageDrawableId = Resource.Drawable.first_time_page_2_converge
				});
			this._snippets.Add(new SnippetPage()
				{
					Title = Text.Current.SnippetTitle3,
					Text = Text.Current.SnippetMessage3,
					ImageDrawableId = Resource.Drawable.first_time_page_3_converge
				});
			this._snippets.Add(new SnippetPage()
				{
					Title = Text.Current.SnippetTitle4,
					Text = Text.Current.SnippetMessage4,
					ImageDrawableId = Resource.Drawable.first_time_page_4_converge
				});
			this._snippets.Add(new SnippetPage()
				{
					Title = Text.Current.SnippetTitle5,
					Text = Text.Current.SnippetMessage5,
					ImageDrawableId = Resource.Drawable.first_time_page_5_converge
				});
			this._snippets.Add(new SnippetPage()
				{
					Title = Text.Current.SnippetTitle6,
					Text = _promoManager.GetSnippet6Message(context),
					ImageDrawableId = _promoManager.GetSnippet6DrawableId(context)
				});
		}
	}

	/// <summary>
	/// Plain data for one welcome page; NewIntance copies it into a SnippetFragment's arguments.
	/// </summary>
	public class SnippetPage
	{
		public string Title { get; set; }
		public string Text { get; set; }
		public int ImageDrawableId { get; set; }
	}
}
