/*
 * Autocomplete text view with only the constructors needed for inflation from XML and from a Java
 * handle.
 */
namespace EvdeRen.Droid
{
    public class CustomAutocompleteTextView : AutoCompleteTextView
    {
        public CustomAutocompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomAutocompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
