// Stand-in for the app's server: sign-in (register, login, restore password, change account info, push tokens) with accounts in memory.
using System;
using System.Collections.Generic;
using Proto;

namespace EvdeRen.Server
{
    public class Account
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class Outbox
    {
        public readonly List<(string To, string Subject)> Sent = new List<(string To, string Subject)>();

        public void Send(string to, string subject) => Sent.Add((to, subject));

        public static bool IsEmail(string email) =>
            !string.IsNullOrWhiteSpace(email) && email.IndexOf('@') > 0 && email.IndexOf('@') < email.Length - 1;
    }

    public class Accounts
    {
        private readonly Dictionary<string, Account> byEmail = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Account> bySession = new Dictionary<string, Account>();
        private readonly Outbox outbox;

        public Accounts(Outbox outbox)
        {
            this.outbox = outbox;
        }

        public Account FindBySession(string sessionKey) =>
            sessionKey != null && bySession.TryGetValue(sessionKey, out var account) ? account : null;

        public SessionResponse Register(RegisterRequest request)
        {
            var email = request.Email.Trim();
            if (!Outbox.IsEmail(email) || string.IsNullOrEmpty(request.Password))
                return Session(Result.Error, null);
            if (byEmail.ContainsKey(email))
                return Session(Result.EmailExists, null);

            var account = new Account { Email = email, Password = request.Password };
            byEmail[email] = account;
            return Session(Result.OK, account);
        }

        public SessionResponse Login(LoginRequest request)
        {
            if (!byEmail.TryGetValue(request.Email.Trim(), out var account) || account.Password != request.Password)
                return Session(Result.WrongCredential, null);
            return Session(Result.OK, account);
        }

        public ResultResponse Restore(RestoreRequest request)
        {
            if (!byEmail.TryGetValue(request.Email.Trim(), out var account))
                return Reply(Result.EmailNotExists);
            // The stub only appends the recipient and this subject to the Outbox's Sent list; no
            // new password or link is made or sent.
            outbox.Send(account.Email, "restore password");
            return Reply(Result.OK);
        }

        public ResultResponse ChangeAccountInfo(ChangeAccountInfoRequest request)
        {
            var account = FindBySession(request.SessionKey);
            if (account == null)
                return Reply(Result.InvalidSessionKey);
            var email = request.Email.Trim();
            if (!Outbox.IsEmail(email) || string.IsNullOrEmpty(request.Password))
                return Reply(Result.Error);
            if (byEmail.TryGetValue(email, out var other) && other != account)
                return Reply(Result.EmailExists);

            byEmail.Remove(account.Email);
            account.Email = email;
            account.Password = request.Password;
            byEmail[email] = account;
            return Reply(Result.OK);
        }

        /// <summary>
        /// In this stub the push token itself is ignored: any request with a non-empty DeviceId
        /// gets OK, and nothing is stored.
        /// </summary>
        public ResultResponse RegisterPushToken(PushRequest request)
        {
            if (string.IsNullOrEmpty(request.DeviceId))
                return Reply(Result.InvalidDeviceUId);
            return Reply(Result.OK);
        }

        public static ResultResponse Reply(Result result) => ResultResponse.CreateBuilder().SetResult(result).Build();

        private SessionResponse Session(Result result, Account account)
        {
            var builder = SessionResponse.CreateBuilder().SetResult(result);
            if (account != null)
            {
                // Each successful register or login adds a fresh session key, and this stub never
                // removes one, so earlier keys keep finding the account.
                var sessionKey = Guid.NewGuid().ToString("N");
                bySession[sessionKey] = account;
                builder.SetSessionKey(sessionKey);
            }
            return builder.Build();
        }
    }
}
