/*
 * Routes a touch point on the main screen to the income, account or expense panel under it and
 * asks that panel for the matching listener. Panel bounds come from the shared screen metrics and
 * the income-panel-minimized setting, and the expense panel takes every point the other two
 * reject.
 */
using Logic;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
	public class MainScreenEventListener
	{ 
		public ICoinEventListener FindCoinEventListenerAt(int x, int y)
		{
			// Shifts the point down by 15 density-scaled units before hit-testing; with a density
			// factor of 2, y = 100 is tested as 130.
			y += (int)(MultipleScreens.ScreenDensityFactor * 15);

			if (IsPointInsideIncomePanel(x, y))
				return MainScreenActivity.Current.IncomePanel.FindCoinEventListenerAt(x, y);
			if (IsPointInsideAccountPanel(x, y))
				return MainScreenActivity.Current.AccountPanel.FindCoinEventListenerAt(x, y);

			return MainScreenActivity.Current.ExpensePanel.FindCoinEventListenerAt(x, y);
		}

		public ICategoryDragEventListener FindCategoryDragListenerAt(int x, int y)
		{
            y -= MultipleScreens.ActionBarHeight;

            if (MultipleScreens.ScreenHeight - MultipleScreens.LowerBarHeight < y){
				// touch below the panels, no listener
				return null;
			}

            if (IsPointInsideIncomePanel(x, y))
				return MainScreenActivity.Current.IncomePanel.FindCategoryDragListenerAt(x, y);
			if (IsPointInsideAccountPanel(x, y))
                return MainScreenActivity.Current.AccountPanel.FindCategoryDragListenerAt(x, y);

			return MainScreenActivity.Current.ExpensePanel.FindCategoryDragListenerAt(x, y);
		}

		bool IsPointInsideIncomePanel(int x, int y)
		{
			if(IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized)
				return false;

			return y < MainScreenActivity.Current.IncomePanel.Height;
		}

		bool IsPointInsideAccountPanel(int x, int y)
		{
			if(IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized)
				return y < MultipleScreens.AccountPanelHeight;

			// With IncomePanelHeight 300 and AccountPanelHeight 200, y from 300 to 500 inclusive
			// is in the account panel; while the income panel is minimized, the account panel
			// starts at the top instead.
			return (MultipleScreens.IncomePanelHeight <= y) && (y <= (MultipleScreens.IncomePanelHeight + MultipleScreens.AccountPanelHeight));
		}
	}

}
