/*
 * Fragment for goal snippets. NewInstance copies the snippet's display fields into the arguments
 * bundle under the same keys NewsCardFragment uses. OnCreateView inflates the goal layout and
 * binds the injected views.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using EvdeRen.Data.Feed;
using EvdeRen.Droid;
using Com.Lilarcor.Cheeseknife;
using Feed.Model;

namespace Feed.Ui.FeedSnippets
{
    public class GoalSnippetFragment : Fragment
    {
        public static GoalSnippetFragment NewInstance(FeedSnippetModel feedSnippetModel)
        {
            var goalSnippetFragment = new GoalSnippetFragment();
            // Arguments survive fragment recreation, so the model is stored as bundle values
            // rather than held in a field.
            var arguments = new Bundle();
            arguments.PutString("FeedNewsCardSubjectKey", feedSnippetModel.Subject);
            arguments.PutString("FeedNewsCardTitle", feedSnippetModel.Title);
            arguments.PutString("FeedNewsCardContent", feedSnippetModel.Content);
            arguments.PutByteArray("FeedNewsCardIcon", feedSnippetModel.Icon);
            arguments.PutByteArray("FeedNewsCardBodyPicture", feedSnippetModel.BodyPicture);
            arguments.PutString("FeedNewsCardActionTitle", feedSnippetModel.ActionTitle);
            arguments.PutString("FeedNewsCardActionLink", feedSnippetModel.ActionLink);
            arguments.PutInt("FeedNewsCardPriority", feedSnippetModel.Priority);
            goalSnippetFragment.Arguments = arguments;
            return goalSnippetFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent, so the root's layout parameters are not taken from a
            // container.
            View view = inflater.Inflate(Resource.Layout.goal_snippet_fragment, null);
            // Injection must follow inflation because it looks up the annotated views inside this
            // view.
            Cheeseknife.Inject(this, view);
            return view;
        }
    }
}
