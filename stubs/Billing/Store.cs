// Stand-in for the app store's billing: every purchase answers unpaid unless a test (the only
// assembly that sees answerPaid) makes it answer paid. Not the real store; no money moves.
namespace Billing
{
    public static class Store
    {
        /// <summary>
        /// Only the test assembly may set this (InternalsVisibleTo Louise.Tests); the host never
        /// does.
        /// </summary>
        internal static bool answerPaid;

        /// <summary>
        /// True when the purchase of productId went through.
        /// </summary>
        public static bool Purchase(string productId)
        {
            return answerPaid;
        }

        public static void Reset()
        {
            answerPaid = false;
        }
    }
}
