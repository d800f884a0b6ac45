/*
 * Fetches promo cards from the cards service and keeps a local snippet repository in sync with
 * them, and also hides, lists and clears stored snippets. LoadPromoCards sends a request with the
 * last server timestamp and the resolved language. The GetCardsCompleted handler, subscribed in
 * the constructor, merges the reply into the repository. It then saves the new timestamp, language
 * and change count in settings and raises Downloaded with that count.
 */
using EvdeRen.Common;
using EvdeRen.Data.Feed;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;
using Proto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic.Feed.Snippets
{
	public class PromoCardsService : CardsServiceClient, IPromoCardsService
	{
		private IPromoSnippetsRepository _promoSnippetsRepository;
		private ISettingsService _settingsService;
		/// <summary>
		/// Static, so one pending request blocks loads from every instance; it is cleared when the
		/// completion handler runs.
		/// </summary>
		private static bool _loadingInProgress;
		private readonly IProtoConverter protoConverter;

		public CardPlatform CardPlatform { get; set; } = CardPlatform.AndroidTest;
		public event Action<int> Downloaded = a => { };

		public PromoCardsService(IPromoSnippetsRepository feedSnippetsRepository, ISettingsService settingsService, IProtoConverter protoConverter)
		{
			this.protoConverter = protoConverter;

			_settingsService = settingsService;
			_promoSnippetsRepository = feedSnippetsRepository;

			GetCardsCompleted += OnGetCardsCompleted;
		}

		public void LoadPromoCards()
		{
			if (_loadingInProgress)
			{
				return;
			}
			// Clearing the cards also zeroes the timestamp, so a language change triggers a full
			// fetch in the new language.
			if (SystemLanguageChanged())
			{
				RemovePromoCards();
			}

			var lang = _settingsService.ApplicationLanguage == "default"
				? _settingsService.SystemLanguage
				: _settingsService.ApplicationLanguage;

			// The resolved "uk" language is requested and stored as "ru"; the same resolution is
			// repeated in the handler and in SystemLanguageChanged so the three always agree.
			lang = lang == "uk" ? "ru" : lang;

			var request = CardsRequest.CreateBuilder();
			request.SetLastServerTimestamp(_settingsService.PromoCardsLastServerTS);
			request.SetLanguage(lang);
			request.AddRangeCardTypes(new List<int>());
			request.AddRangeCardPlatform(new[] { (int)CardPlatform });

			GetCardsAsync(request.BuildPartial());
			_loadingInProgress = true;
		}

		private void OnGetCardsCompleted(object sender, GetCardsCompletedEventArgs e)
		{
			// The flag is cleared before validation, so a failed or empty reply still allows the
			// next load.
			_loadingInProgress = false;

			if (!ResponseValidator.IsValid(e)) return;
			if (e.Response.CardsList == null) return;

			var snippets = e.Response.CardsList.Select(protoConverter.ToFeedSnippet);

			var updatedCount = Merge(snippets);

			var lang = _settingsService.ApplicationLanguage == "default"
				? _settingsService.SystemLanguage
				: _settingsService.ApplicationLanguage;

			lang = lang == "uk" ? "ru" : lang;

			_settingsService.PromoCardsLanguage = lang;
			// Only a usable reply advances the timestamp the next request sends.
			_settingsService.PromoCardsLastServerTS = e.Response.ServerTimeStamp;
			_settingsService.FeedNotificationsCount = updatedCount;

			Downloaded(updatedCount);
		}

		private int Merge(IEnumerable<FeedSnippet> snippets)
		{
			var updatedCount = 0;

			foreach (var snippet in snippets)
			{
				// Cards that are not flagged for this service's CardPlatform are skipped entirely.
				if (!snippet.Platform.HasFlag(CardPlatform))
				{
					continue;
				}
				var existentSnippet = _promoSnippetsRepository.Get(snippet.UId);
				// A priority of 0 is stored as int.MaxValue.
				snippet.Priority = snippet.Priority == 0 ? int.MaxValue : snippet.Priority;

				if (existentSnippet != null)
				{
					if (snippet.IsDeleted)
					{
						_promoSnippetsRepository.Delete(snippet);
						continue;
					}

					// The user's hidden choice survives a server update of the same UId.
					snippet.Hidden = existentSnippet.Hidden;
					_promoSnippetsRepository.Update(snippet);
					updatedCount++;
					continue;
				}

				// A deletion for a card never stored is ignored.
				if (snippet.IsDeleted) continue;

				_promoSnippetsRepository.Insert(snippet);
				updatedCount++;
			}

			// Deletions are not counted: with one updated, one deleted and one new card, this
			// returns 2.
			return updatedCount;
		}

		public IEnumerable<FeedSnippet> GetSnippets(params FeedSnippetType[] types)
		{
			return _promoSnippetsRepository.GetSnippets(types);
		}

		public void HideSnippet(string uid)
		{
			var snippet = _promoSnippetsRepository.Get(uid);
			HideSnippet(snippet);
		}

		public void HideSnippet(FeedSnippet snippet)
		{
			snippet.Hidden = true;
			_promoSnippetsRepository.Update(snippet);
		}

		public void RemovePromoCards()
		{
			_settingsService.PromoCardsSyncTimestamp = 0;
			_settingsService.PromoCardsLastServerTS = 0;
			_promoSnippetsRepository.Clear();
		}

		private bool SystemLanguageChanged()
		{
			// An empty stored language means no cards were saved yet, so nothing counts as
			// changed.
			if (string.IsNullOrEmpty(_settingsService.PromoCardsLanguage))
				return false;

			var lang = _settingsService.ApplicationLanguage == "default"
				? _settingsService.SystemLanguage
				: _settingsService.ApplicationLanguage;

			lang = lang == "uk" ? "ru" : lang;

			return lang != _settingsService.PromoCardsLanguage;
		}

		public void UpdateCardsVisibility(bool hide)
		{
			_promoSnippetsRepository.UpdateVisibility(hide);
		}
	}
}
