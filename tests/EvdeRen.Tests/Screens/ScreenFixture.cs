using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Handset = global::Phone.Handset;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Tests.Screens
{
    // Brings a fresh phone to the main screen. The first start (welcome, onboarding with 120 in the wallet and 3000 in the bank)
    // is played once into a template data folder; each test starts the phone on a copy of it.
    public static class ScreenFixture
    {
        /// <summary>
        /// Lazy, so the first start is played once per test run, at first use, and shared by every
        /// test class.
        /// </summary>
        static readonly Lazy<string> Template = new(MakeTemplate);

        public static Handset StartAtMainScreen(string name, StringWriter screen)
        {
            var data = Path.Combine(AppContext.BaseDirectory, "screens", name);
            // Clears any folder left by an earlier run. Copy uses File.Copy without overwrite,
            // which throws on a file that already exists.
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Copy(Template.Value, data);
            var phone = new Handset(screen) { QuietMillis = 250 };
            phone.Start(data);
            return phone;
        }

        // Plays the commands (one a line) and returns what the phone printed for them.
        public static string Do(this Handset phone, StringWriter screen, params string[] commands)
        {
            // Cleared first, so the result holds only this batch's output.
            screen.GetStringBuilder().Clear();
            phone.Run(new StringReader(string.Join("\n", commands)));
            return screen.ToString();
        }

        /// <summary>
        /// Single throws when no category, or more than one, has the name.
        /// </summary>
        public static Category Category(string name) =>
            IoCContainer.Container.Resolve<ICategoryService>().GetAll(false).Single(c => c.Name == name);

        static string MakeTemplate()
        {
            var data = Path.Combine(AppContext.BaseDirectory, "screens", "template");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            var phone = new Handset(TextWriter.Null) { QuietMillis = 400 };
            phone.Start(data);
            // The order follows the first start's screens: the last welcome page, "continue for
            // free", both opening amounts, then the yearly pitch that follows.
            phone.Run(new StringReader(string.Join("\n",
                "item view_pager 5",
                "tap " + Text.Current.ContinueFoFree,
                "type pocket_amount_edit 120",
                "type bank_amount_edit 3000",
                "tap next_btn",
                "tap popup_pitch_year_close_btn")));
            Thread.Sleep(300);
            return data;
        }

        static void Copy(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's subfolder under the new root. CreateDirectory does nothing for
                // a folder that already exists.
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
