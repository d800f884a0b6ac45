/*
 * Sends an email through Android's share chooser, optionally attaching text written as a CSV file
 * to external storage. Send runs everything on the UI thread: it builds an ActionSend intent, then
 * SetIntentAttachment writes the file and adds its content URI. If the write throws, an alert is
 * shown and no chooser opens.
 */
namespace EvdeRen.Droid
{
    using System.IO;
    using System.Text;

    using Android.Content;
    using Android.Net;
    using Android.OS;
    using Android.Provider;

    using AndroidX.Core.Content;

    using EvdeRen.Data;

    using Environment = Android.OS.Environment;

    public class MailSender : IMailSender
    {
        public void Send(string subject, string message, string attachment, string toEmail, Android.App.Activity activity)
        {
            // The alert and StartActivity need the UI thread, so the whole intent setup runs in
            // this callback.
            activity.RunOnUiThread(() =>
	    {
                    var intent = new Intent(Intent.ActionSend);

                    intent.SetType("plain/text");
                    intent.PutExtra(Intent.ExtraSubject, subject);
                    intent.PutExtra(Intent.ExtraText, message);
                    // ExtraEmail expects an array of addresses, so the single recipient is
                    // wrapped.
                    intent.PutExtra(Intent.ExtraEmail, new string[] {toEmail});

                    if (!this.SetIntentAttachment(intent, attachment))
                    {
                    DialogHelper.ShowOkAlert(activity as AndroidX.Fragment.App.FragmentActivity, Text.Current.ExportExternalStorageError);
                        return;
                    }

                    activity.StartActivity(Intent.CreateChooser(intent, string.Empty));

	    }
	    );
        }

    private bool SetIntentAttachment(Intent intent, string attachement)
    {
        // A null or empty attachment means a plain mail, and returning true lets sending continue.
        if (string.IsNullOrEmpty(attachement))
        {
            return true;
        }

        // Every export overwrites this one fixed file name.
        var sdCardPath = Path.Combine(((object)Environment.ExternalStorageDirectory).ToString(), "EvdeRen_export.csv");

        try
        {
            File.WriteAllText(sdCardPath, attachement, Encoding.UTF8);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(ex);
            return false;
        }

        var context = Android.App.Application.Context;
        // The authority must match the FileProvider declared for this package.
        var uri = FileProvider.GetUriForFile(context, context.PackageName + ".fileprovider", new Java.IO.File(sdCardPath));
        intent.PutExtra(Intent.ExtraStream, uri);
        // This lets the chosen mail app read the attached URI.
        intent.AddFlags(ActivityFlags.GrantReadUriPermission);

        return true;
        }
    }
}
