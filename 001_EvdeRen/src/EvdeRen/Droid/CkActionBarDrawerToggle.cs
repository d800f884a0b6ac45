/*
 * Extends the drawer toggle to log drawer open and close to the console, and raises DrawerOpened
 * after the base handling when the drawer opens.
 */
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;
using System;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid;

public class CKActionBarDrawerToggle : ActionBarDrawerToggle
{
    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers does nothing instead of
    /// failing on null.
    /// </summary>
    public event Action DrawerOpened = () => { };

    public CKActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        : base(activity, drawerLayout, toolbar, openDrawerContentDescRes, closeDrawerContentDescRes)
    {
    }

    public override void OnDrawerOpened(View drawerView)
    {
        base.OnDrawerOpened(drawerView);
        Console.WriteLine($"CKActionBarDrawerToggle :: OnDrawerOpened");
        // Raised only on open; closing just logs.
        DrawerOpened();
    }

    public override void OnDrawerClosed(View drawerView)
    {
        base.OnDrawerClosed(drawerView);
        Console.WriteLine($"CKActionBarDrawerToggle :: OnDrawerClosed");
    }
}
