/*
 * Plays a raw sound resource only when the app's sound setting is on and the ringer is in normal
 * mode. Any exception inside is swallowed, so sound problems never reach the caller.
 */
using Android.App;
using Android.Views;
using Android.Media;
using System;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
    public static class SoundHelper
    {
        public static void PlaySoundAsync(int resourceId)
        {
            try
            {
                var settingsService = IoCContainer.Container.Resolve<ISettingsService>();
                if (!settingsService.SoundsEnabled)
                    return;
                var audio = (AudioManager)Application.Context.GetSystemService(Android.Content.Context.AudioService);
                var mode = audio.RingerMode;
                if (mode != RingerMode.Normal)
                    return;

                var mp = MediaPlayer.Create(Application.Context, resourceId);
                // MediaPlayer.Create returns null when the resource cannot be prepared, and in
                // that case nothing plays.
                if (mp == null) return;
                // The handler is attached before Start so the native player is released once
                // playback completes.
                mp.Completion += (sender, e) =>
                {
                    mp.Release();
                };
                mp.Start();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
