/*
 * Base for the wizard pages. OnCreate takes the host activity as ISmsWizardStateListener. If the
 * host lacks that interface, it reports an error through the logger and leaves StateListener null,
 * which subclasses check before calling.
 */
using Android.OS;
using AndroidX.Fragment.App;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using System;

namespace EvdeRen.Droid.Sms
{
    public class SmsSettingsWizardFragment : Fragment
    {
        protected ISmsWizardStateListener StateListener;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StateListener = Activity as ISmsWizardStateListener;
            if (StateListener == null)
            {
                IoCContainer.Container.Resolve<ILogger>().Report(new NullReferenceException(), "SmsSettingsWizardFragment StateListener null reference");
            }
        }
    }
}
