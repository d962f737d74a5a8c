// Stand-in for the game services' core and sign-in (Unity.Services.Core and
// Unity.Services.Authentication): accounts and the one session are kept in this process. Not the
// real service.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A request the service refused. The lobby, relay and sign-in errors derive from it.
    /// </summary>
    public class RequestFailedException : Exception
    {
        public RequestFailedException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}

namespace Unity.Services.Authentication
{
    using Unity.Services.Core;

    public class AuthenticationException : RequestFailedException
    {
        public AuthenticationException(int errorCode, string message) : base(errorCode, message)
        {
        }
    }

    /// <summary>
    /// One session a process. Signing up or in while signed in switches the session to that
    /// account, so a test can act as a second account and then sign the first one back in.
    /// </summary>
    public class AuthenticationService
    {
        private class Account
        {
            public string password;
            public string playerId;
        }

        public static AuthenticationService Instance { get; } = new AuthenticationService();

        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();

        /// <summary>
        /// The signed-in player's id, null while nobody is signed in.
        /// </summary>
        public string PlayerId { get; private set; }

        public bool IsSignedIn
        {
            get { return PlayerId != null; }
        }

        /// <summary>
        /// Refuses a password outside the rule with a RequestFailedException (not an
        /// AuthenticationException), then a taken name with an AuthenticationException; otherwise
        /// makes the account and signs it in.
        /// </summary>
        public Task SignUpWithUsernamePasswordAsync(string username, string password)
        {
            if (string.IsNullOrEmpty(username))
            {
                return Task.FromException(new RequestFailedException(400, "The username is empty."));
            }
            if (!PasswordFollowsRule(password))
            {
                return Task.FromException(new RequestFailedException(400, "The password needs 8 to 30 characters with at least one capital letter, one small letter, one digit and one symbol."));
            }
            if (accounts.ContainsKey(username))
            {
                return Task.FromException(new AuthenticationException(409, "The username is already taken."));
            }

            Account account = new Account { password = password, playerId = NewPlayerId() };
            accounts.Add(username, account);
            PlayerId = account.playerId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// An unknown name or a wrong password throws AuthenticationException.
        /// </summary>
        public Task SignInWithUsernamePasswordAsync(string username, string password)
        {
            Account account;
            if (username == null || !accounts.TryGetValue(username, out account) || account.password != password)
            {
                return Task.FromException(new AuthenticationException(401, "Invalid username or password."));
            }

            PlayerId = account.playerId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each anonymous sign-in is a fresh player with a new id.
        /// </summary>
        public Task SignInAnonymouslyAsync()
        {
            PlayerId = NewPlayerId();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ends the session; the accounts stay. The game never calls it: a test signs out an
        /// account it made to stand for one made in an earlier run.
        /// </summary>
        public void SignOut()
        {
            PlayerId = null;
        }

        /// <summary>
        /// Host/test-facing: forgets every account and the session.
        /// </summary>
        public static void Reset()
        {
            Instance.accounts.Clear();
            Instance.PlayerId = null;
        }

        private static string NewPlayerId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static bool PasswordFollowsRule(string password)
        {
            if (password == null || password.Length < 8 || password.Length > 30)
            {
                return false;
            }

            bool capital = false, small = false, digit = false, symbol = false;
            foreach (char c in password)
            {
                if (char.IsUpper(c))
                {
                    capital = true;
                }
                else if (char.IsLower(c))
                {
                    small = true;
                }
                else if (char.IsDigit(c))
                {
                    digit = true;
                }
                else if (!char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c))
                {
                    symbol = true;
                }
            }
            return capital && small && digit && symbol;
        }
    }
}
