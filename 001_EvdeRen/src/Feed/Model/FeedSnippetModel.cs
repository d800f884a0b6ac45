/*
 * Immutable record for one feed snippet: every field is set once through the constructor and
 * exposed through private-set properties. The snippet fragments copy these values into their
 * argument bundles.
 */
using System;
using EvdeRen.Data.Feed;

namespace Feed.Model
{
    public class FeedSnippetModel : IModelCard
    {
        public string Uid { get; private set; }
        public DateTime Date { get; private set; }
        /// <summary>
        /// Selects which fragment FeedSnippetFragmentFactory builds for this snippet, and whether
        /// NewsCardFragment shows its close button.
        /// </summary>
        public FeedSnippetType Type { get; private set; }
        public string Subject { get; private set; }
        public string Title { get; private set; }
        public string Content { get; private set; }
        /// <summary>
        /// Image bytes that NewsCardFragment passes to the bitmap processor for asynchronous
        /// loading into its image views.
        /// </summary>
        public byte[] Icon { get; private set; }
        public byte[] BodyPicture { get; private set; }
        public string ActionTitle { get; private set; }
        public string ActionLink { get; private set; }
        public int Priority { get; private set; }
        public int Order { get; private set; }

        public FeedSnippetModel(string uid, DateTime date, FeedSnippetType type, string subject, byte[] icon, string title, string content,
            byte[] bodyPicture, string actionTitle, string actionLink, int priority, int order)
        {
            Uid = uid;
            Type = type;
            ActionLink = actionLink;
            Priority = priority;
            ActionTitle = actionTitle;
            BodyPicture = bodyPicture;
            Icon = icon;
            Subject = subject;
            Content = content;
            Title = title;
            Date = date;
            Order = order;
        }
    }
}
