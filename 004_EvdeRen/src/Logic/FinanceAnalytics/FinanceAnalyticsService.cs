/*
 * Builds a one-year finance summary from local transactions and statistics, sends it to a remote
 * analytics service, and reports back a share URL. GetAnalytic fills a FinaceAnalyticModel using
 * the window in _startDate and _endDate. RequestAnalyticUrlAsync turns that model into a proto
 * request and fires it. The reply comes back through OnShowFinanceAnalyticCompleted, which the
 * constructor hooked to the client. On a valid reply, SocialImageData and SocialImageUrl are
 * filled before AnalyticUrlReceived is raised, so subscribers can read both inside their handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using Data.Statistics;
using EvdeRen.Data.Tags;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Tags;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;

namespace Logic.FinanceAnalytics
{
	public class FinaceAnalyticModel
	{
		public int TransactionsCount{ get; set; }

		public IEnumerable<FinanceAnalyticExpenseModel> Expenses{ get; set; }

		public string PopularTagName{ get; set; }

		public string PopularCategoryName{ get; set; }

		public string PopularCategoryIcon{ get; set; }

		public int IncomeGrowth{ get; set; }
	}

	public class FinanceAnalyticsService:IFinanceAnalyticsService
	{
		readonly IOldStatisticsService _statisticsService;
		readonly Evderen.Logic.Transactions.Interfaces.ITransactionService transactionService;
		readonly ICategoryService _categoryService;
		readonly IResponseValidator _responseValidator;
		readonly ITagServiceNew _tagService;
		readonly ISettingsService _settingsService;
		readonly ILogger _logger;
		readonly IProtoConverter protoConverter;

		readonly Proto.FinanceAnalyticServiceClient _serviceClient;

		public byte[] SocialImageData{ get; private set; }

		public string SocialImageUrl{ get; private set; }

		/// <summary>
		/// Starts with an empty handler, so Invoke never meets a null delegate even when nothing is
		/// subscribed.
		/// </summary>
		public event Action<string, bool> AnalyticUrlReceived = (s, b) => {
		};

		readonly DateTime _startDate = new DateTime(2015, 1, 1);
		readonly DateTime _endDate = new DateTime(2016, 1, 1);

		public FinanceAnalyticsService(IOldStatisticsService statisticsService,
			Evderen.Logic.Transactions.Interfaces.ITransactionService transactionService, ICategoryService categoryService,
			ITagServiceNew tagService, IResponseValidator responseValidator, ISettingsService settingsService, ILogger logger,
			IProtoConverter protoConverter)
		{
			this.protoConverter = protoConverter;
			_statisticsService = statisticsService;
			this.transactionService = transactionService;
			_categoryService = categoryService;
			_tagService = tagService;
			_responseValidator = responseValidator;
			_settingsService = settingsService;
			_logger = logger;
			_settingsService = settingsService;

			// This instance owns the client and wires its completion event once here, so every
			// reply to RequestAnalyticUrlAsync lands in OnShowFinanceAnalyticCompleted.
			_serviceClient = new Proto.FinanceAnalyticServiceClient();
			_serviceClient.ShowFinanceAnalyticCompleted += OnShowFinanceAnalyticCompleted;
		}

		public void RequestAnalyticUrlAsync()
		{
			var analytic = GetAnalytic();

			// "default" means follow the system language, and "uk" is then sent as "ru". For
			// example, an app set to default on a uk system sends ru.
			var language = _settingsService.ApplicationLanguage == "default" ? _settingsService.SystemLanguage : _settingsService.ApplicationLanguage;
			language = language == "uk" ? "ru" : language;

			var builder = Proto.ShowFinanceAnalyticRequest.CreateBuilder();
			builder.AddRangeExpenses(analytic.Expenses.Select(protoConverter.ToProto));
			builder.SetTransactionsCount(analytic.TransactionsCount);
			builder.SetPopularCategoryName(analytic.PopularCategoryName);
			builder.SetPopularCategoryIcon(analytic.PopularCategoryIcon);
			builder.SetPopularTagName(analytic.PopularTagName);
			builder.SetIncomeGrowth(analytic.IncomeGrowth);
			builder.SetLanguage(language);

			var request = builder.Build();

			_serviceClient.ShowFinanceAnalyticAsync(request);
		}

		public FinaceAnalyticModel GetAnalytic()
		{
			// This query is deferred: GetAll runs once here, but the date filter runs again each
			// time transactions is enumerated, by Count and by both popularity helpers.
			var transactions = transactionService.GetAll(false)
				.Where(t => t.Date >= _startDate && t.Date < _endDate);
			var transactionsCount = transactions.Count();

			var finanaceAnalyticExpenses = GetFinanceAnalyticExpenses();

			var popularCategory = GetPopularCategory(transactions);
			var popularTagName = GetPopularTagName(transactions);

			var incomeGrowth = GetIncomeGrowth();

			// With no transactions, or with a destination that has no matching category, the name
			// and icon come out as empty strings rather than null.
			return new FinaceAnalyticModel{
				TransactionsCount = transactionsCount,
				Expenses = finanaceAnalyticExpenses,
				PopularCategoryName = popularCategory == null ? "" : popularCategory.Name,
				PopularCategoryIcon = popularCategory == null ? "" : popularCategory.Icon,
				PopularTagName = popularTagName,
				IncomeGrowth = (int)incomeGrowth
			};
		}

		/// <summary>
		/// Gives the percentage change of the first amount against the second: spendings 150 and
		/// income 100 give 150 / 100 * 100 - 100 = 50, and 80 against 100 gives -20. If both are
		/// zero the result is 0; a zero income alone gives 100, so the division is never reached
		/// with a zero divisor.
		/// </summary>
		decimal GetIncomeGrowth()
		{
			var period = DateInterval.Create(_startDate, true, _endDate, true);
			var spendings = _statisticsService.GetSpendingsAmount(period, StatisticType.AmountShared);
			var income = _statisticsService.GetSpendingsAmount(period, StatisticType.Amount);

			if(income == 0 && spendings == 0)
				return 0;
			if(income == 0)
				return 100;
			return (spendings) / income * 100 - 100;
		}

		/// <summary>
		/// Counts tag names over the tags returned for every transaction's tag UIDs, which are not
		/// deduplicated, and returns the most frequent name. It returns an empty string when there
		/// are no UIDs or no tags. Grouping by Name merges distinct tags that share a name.
		/// </summary>
		string GetPopularTagName(IEnumerable<Transaction> transactions)
		{
			var tagsUIds = transactions.SelectMany(t => t.GetTagUIds());
			if(!tagsUIds.Any())
				return "";

			var tags = _tagService.Get(tagsUIds);
			if(tags == null || !tags.Any())
				return "";

			var groups = tags.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => x.Count());
			return groups.FirstOrDefault(x => x.Value == groups.Values.Max()).Key;
		}

		/// <summary>
		/// Looks up, as a category, the destination UID used by the most transactions, and returns
		/// null when there are none. OrderByDescending is a stable sort, so on a tie the
		/// destination whose first transaction came earliest wins.
		/// </summary>
		Category GetPopularCategory(IEnumerable<Transaction> transactions)
		{
			var groupingOfTransactionsByDestinationOrderedByCount = transactions.GroupBy(t => t.DestinationUidVer2)
				.OrderByDescending(g => g.ToList().Count);

			if(!groupingOfTransactionsByDestinationOrderedByCount.Any())
				return null;

			var groupingWithMaxTransactionsCount = groupingOfTransactionsByDestinationOrderedByCount.First();
			var destinationUidWithMaxTransactionsCount = groupingWithMaxTransactionsCount.Key;
			return _categoryService.Get(destinationUidWithMaxTransactionsCount);
		}

		/// <summary>
		/// Turns each pie slice for the window into an expense with an integer percent. The value
		/// is truncated, not rounded: Percent 0.256 gives (int)25.6 = 25. A null or empty pie
		/// yields an empty list.
		/// </summary>
		IEnumerable<FinanceAnalyticExpenseModel> GetFinanceAnalyticExpenses()
		{
			var period = DateInterval.Create(_startDate, true, _endDate, true);
			var pieData = _statisticsService.GetPieStatistic(period, StatisticType.Amount);
			if(pieData != null && pieData.Any())
			{
				return pieData.Select(statistic => new FinanceAnalyticExpenseModel(statistic.Name, 
					(int)(statistic.Percent * 100)));
			}

			return new List<FinanceAnalyticExpenseModel>();
		}

		/// <summary>
		/// If validation fails, reports an empty URL and false. Otherwise the image download runs
		/// to completion first, and then the response URL is reported with true.
		/// </summary>
		void OnShowFinanceAnalyticCompleted(object sender, Proto.ShowFinanceAnalyticCompletedEventArgs e)
		{
			if(!_responseValidator.Validate(e))
			{
				AnalyticUrlReceived.Invoke(string.Empty, false);
				return;
			}
			DownloadSocialImage(e.Response.ImageUrl);
			AnalyticUrlReceived.Invoke(e.Response.Url, true);
		}

		/// <summary>
		/// SocialImageUrl is set before downloading, so after a failed download it holds the new
		/// URL while SocialImageData keeps its earlier value. The exception is only logged, and the
		/// caller still reports success.
		/// </summary>
		void DownloadSocialImage(string url)
		{
			try
			{
				using(var client = new System.Net.WebClient())
				{
					SocialImageUrl = url;
					SocialImageData = client.DownloadData(url);
				}
			}
			catch(Exception ex)
			{
				_logger.Report(ex, "Download social image");
			}
		}
	}
}
