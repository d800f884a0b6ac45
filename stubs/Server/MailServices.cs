// Stand-in for the app's server: invites, e-mail collection and finance analytics pages, from what the app sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using Proto;

namespace EvdeRen.Server
{
    public class MailServices
    {
        private readonly List<(string From, string To)> invites = new List<(string From, string To)>();
        private readonly Outbox outbox;

        public MailServices(Outbox outbox)
        {
            this.outbox = outbox;
        }

        public CheckEmailResponse CheckEmail(CheckEmailRequest request)
        {
            var email = request.Email.Trim();
            if (!Outbox.IsEmail(email))
                return CheckEmailResponse.CreateBuilder().SetResult(ResultCode.ERROR).Build();
            return CheckEmailResponse.CreateBuilder().SetResult(ResultCode.SUCCESS)
                .SetInviteReceived(invites.Any(i => Same(i.To, email)))
                .SetCanSendInvite(!invites.Any(i => Same(i.From, email)))
                .Build();
        }

        public InviteResponse SendInvites(InviteRequest request)
        {
            var from = request.FromEmail.Trim();
            var to = request.ToEmailsList.Select(e => e.Trim())
                .Where(e => Outbox.IsEmail(e) && !Same(e, from) && !invites.Any(i => Same(i.To, e)))
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (!Outbox.IsEmail(from) || to.Count == 0)
                return InviteResponse.CreateBuilder().SetResult(ResultCode.ERROR).Build();
            foreach (var email in to)
            {
                invites.Add((from, email));
                outbox.Send(email, "invite from " + from);
            }
            return InviteResponse.CreateBuilder().SetResult(ResultCode.SUCCESS).Build();
        }

        public SubscribeResponse Subscribe(SubscribeRequest request)
        {
            var email = request.Email.Trim();
            if (!Outbox.IsEmail(email))
                return SubscribeResponse.CreateBuilder().SetResult(Result.Error).Build();
            // The stub stores nothing here: it only checks the address and echoes it back with OK.
            return SubscribeResponse.CreateBuilder().SetResult(Result.OK).SetEmail(email).Build();
        }

        public ResultResponse SendAlternativePaymentInstruction(SubscribeRequest request)
        {
            var email = request.Email.Trim();
            if (!Outbox.IsEmail(email))
                return Accounts.Reply(Result.Error);
            // As elsewhere in this stub, only the recipient and subject go into the Outbox's list;
            // no instruction text is made.
            outbox.Send(email, "alternative payment instruction");
            return Accounts.Reply(Result.OK);
        }

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public class FinanceAnalytics
    {
        private readonly Dictionary<string, ShowFinanceAnalyticRequest> shown = new Dictionary<string, ShowFinanceAnalyticRequest>();

        public ShowFinanceAnalyticResponse Show(ShowFinanceAnalyticRequest request, string baseUrl)
        {
            var id = Guid.NewGuid().ToString("N");
            shown[id] = request;
            return ShowFinanceAnalyticResponse.CreateBuilder().SetResult(Result.OK)
                .SetUrl($"{baseUrl}/FinanceAnalytic/{id}").SetImageUrl($"{baseUrl}/FinanceAnalytic/{id}/image.svg").Build();
        }

        public IResult Page(string id)
        {
            if (!shown.TryGetValue(id, out var a))
                return Results.NotFound();
            var html = $"<html><body><h1>{a.TransactionsCount} transactions</h1>"
                + $"<p>{Enc(a.PopularCategoryName)} · #{Enc(a.PopularTagName)} · {a.IncomeGrowth}%</p>"
                + $"<img src=\"{id}/image.svg\"/></body></html>";
            return Results.Content(html, "text/html", Encoding.UTF8);
        }

        public IResult Image(string id)
        {
            if (!shown.TryGetValue(id, out var a))
                return Results.NotFound();
            var svg = new StringBuilder($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"400\" height=\"{20 + 24 * a.ExpensesList.Count}\">");
            var y = 10;
            foreach (var e in a.ExpensesList)
            {
                svg.Append($"<rect x=\"150\" y=\"{y}\" width=\"{Math.Clamp(e.Value, 0, 10000) * 240 / 10000}\" height=\"18\" fill=\"#4caf50\"/>")
                    .Append($"<text x=\"0\" y=\"{y + 14}\">{Enc(e.Name)}</text>");
                y += 24;
            }
            return Results.Content(svg.Append("</svg>").ToString(), "image/svg+xml", Encoding.UTF8);
        }

        private static string Enc(string s) => WebUtility.HtmlEncode(s);
    }
}
