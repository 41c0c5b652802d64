// Stand-in of EasyMobile's store review service for running the game headless: the rating "dialog" is
// answered at once, with Postpone unless a test chose another answer.
using System;

namespace EasyMobile
{
    public static class StoreReview
    {
        public enum UserAction
        {
            Refuse,
            Postpone,
            Feedback,
            Rate
        }

        static bool disabled;

        /// <summary>For tests only: the answer the next rating dialog gives; back to Postpone once used.</summary>
        public static UserAction NextAnswerForTest = UserAction.Postpone;

        public static bool IsRatingRequestDisabled() { return disabled; }

        public static bool CanRequestRating() { return !disabled; }

        public static void DisableRatingRequest() { disabled = true; }

        // dialogContent would customise the dialog's text; the game passes null and the stand-in ignores it.
        public static void RequestRating(object dialogContent, Action<UserAction> callback)
        {
            if (!CanRequestRating()) return;
            UserAction answer = NextAnswerForTest;
            NextAnswerForTest = UserAction.Postpone;
            Console.WriteLine("[EasyMobile] Rating dialog shown, answered " + answer);
            callback?.Invoke(answer);
        }
    }
}
