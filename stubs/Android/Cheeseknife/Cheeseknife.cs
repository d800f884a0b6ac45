// Working replacement of the Cheeseknife view-injection library (Com.Lilarcor.Cheeseknife): Inject sets the fields and properties marked [InjectView(id)] from FindViewById; Reset clears them.
using System.Reflection;
using Android.App;
using Android.Views;

namespace Com.Lilarcor.Cheeseknife;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class InjectView : Attribute
{
    public InjectView(int resourceId) { ResourceId = resourceId; }
    public int ResourceId { get; }
}

public static class Cheeseknife
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Inject(Activity parent) => Inject(parent, id => parent.FindViewById(id));

    public static void Inject(object parent, View view) => Inject(parent, view.FindViewById);

    public static void Reset(object target) => Inject(target, _ => null);

    static void Inject(object target, Func<int, View> find)
    {
        for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                if (field.GetCustomAttribute<InjectView>() is { } a) field.SetValue(target, find(a.ResourceId));
            foreach (var prop in type.GetProperties(Members | BindingFlags.DeclaredOnly))
                if (prop.CanWrite && prop.GetCustomAttribute<InjectView>() is { } a) prop.SetValue(target, find(a.ResourceId));
        }
    }
}
