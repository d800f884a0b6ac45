/*
 * Home screen widget that shows the current budget. On each update it resolves the services,
 * builds the views with taps opening LauncherActivity, and reads the current budget. It formats
 * the balance, spendings and remaining planned expense, each rounded to a whole number, and draws
 * them as bitmaps in a bundled font. It then pushes the views to every instance of the widget
 * through its component name. The services and views are stored in fields that each update
 * overwrites.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Budgeting;

namespace EvdeRen.Droid.Widget
{
	[BroadcastReceiver(Label = "EvdeRen", Name = "com.torrovan.evderen.material.EvdeRenWidget", Exported = true)]
	[IntentFilter(new[] {"android.appwidget.action.APPWIDGET_UPDATE"})]
	[MetaData("android.appwidget.provider", Resource = "@xml/widget_info")]
	public class EvdeRenWidget : Android.Appwidget.AppWidgetProvider
	{
		private ICurrencyService currencyService;
		private IBudgetController budgetController;

		private RemoteViews remoteView;
		private ComponentName thisWidget;

		public override void OnUpdate(Context context, Android.Appwidget.AppWidgetManager appWidgetManager, int[] appWidgetIds)
		{
			var sw = Stopwatch.StartNew();
			
			currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
			budgetController = IoCContainer.Container.Resolve<IBudgetController>();

			// Updating by component name applies the same views to all instances, so the
			// appWidgetIds argument is not used.
			thisWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(EvdeRenWidget)).Name);

			var intent = new Intent(context, typeof(LauncherActivity));
			// SingleTop with ClearTop brings back an existing LauncherActivity instead of stacking
			// a new one.
			intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
			PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.Mutable);
			remoteView = new RemoteViews(context.PackageName, Resource.Layout.widget_main);

			remoteView.SetOnClickPendingIntent(Resource.Id.widget_buttonApp, pendingIntent);
			remoteView.SetOnClickPendingIntent(Resource.Id.widget_transaction_layout, pendingIntent);

			BudgetData currentBudget = budgetController.GetCurrentBudget();

			// Math.Round on a decimal rounds halves to even, so 2.5 shows as 2 and 3.5 as 4.
			string balance = currencyService.FormatMoney(Math.Round(currentBudget.CurrentBalance));
			string currentSpendings = currencyService.FormatMoney(Math.Round(currentBudget.CurrentSpendings));
			string restPlannedExpense = currencyService.FormatMoney(Math.Round(currentBudget.RestExpenseBudget));

			remoteView.SetTextViewText(Resource.Id.widget_balance_lable, Text.Current.BalanceLbl);
			remoteView.SetTextViewText(Resource.Id.widget_expenses_lable, Text.Current.ExpenseLbl);
			remoteView.SetTextViewText(Resource.Id.widget_planned_expense_lable, Text.Current.PlannedExpensesLbl);

			// Each amount becomes an image, which lets it use the bundled typeface and color
			// instead of a plain text view.
			Bitmap budgetBitmap = GetFontBitmap(context, balance, context.Resources.GetColor(Resource.Color.textPrimary), 14);
			Bitmap expenseBitmap = GetFontBitmap(context, currentSpendings, context.Resources.GetColor(Resource.Color.textPrimary), 14);
			Bitmap plannedBitmap = GetFontBitmap(context, restPlannedExpense, context.Resources.GetColor(Resource.Color.textPrimary), 14);

			remoteView.SetImageViewBitmap(Resource.Id.widget_balance_amount, budgetBitmap);
			remoteView.SetImageViewBitmap(Resource.Id.widget_expenses_amount, expenseBitmap);
			remoteView.SetImageViewBitmap(Resource.Id.widget_planned_expense_amount, plannedBitmap);

			appWidgetManager.UpdateAppWidget(thisWidget, remoteView);

			sw.Stop();
			
			Console.WriteLine($"********** EvdeRen Widget OnUpdate Ms = {sw.ElapsedMilliseconds}");
		}

		// Builds a broadcast back to this provider with the given action. Request code 0 is
		// shared, and intents that differ only in extras would map to the same PendingIntent.
		protected PendingIntent getPendingSelfIntent(Context context, string action)
		{
			var intent = new Intent(context, typeof(EvdeRenWidget));
			intent.SetAction(action);
			return PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Mutable);
		}

		public static Bitmap GetFontBitmap(Context context, string text, Color color, float fontSizeSP)
		{
			// The bitmap width is the measured text width, truncated to an integer. The height is
			// the pixel size divided by 0.75, and the baseline sits at the pixel size, leaving the
			// bottom quarter for descenders. For example, 42 px gives a height of 56 with 14 px
			// below the baseline. Empty text measures 0 wide, which CreateBitmap rejects.
			int fontSizePX = MultipleScreens.DpToPx(fontSizeSP);
			var paint = new Paint();
			Typeface tf = TypeFaces.GetTypeFace(context, "Roboto-Regular.ttf");
			paint.AntiAlias = true;
			paint.SetTypeface(tf);
			paint.Color = color;
			paint.TextSize = fontSizePX;
			int width = (int)paint.MeasureText(text);
			int height = (int)(fontSizePX / 0.75);
			Bitmap image = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(image);
			canvas.DrawText(text, 0, fontSizePX, paint);
			return image;
		}
	}
}
