using System;

namespace DallaVo.Utilities.Adverts
{
    /// <summary>
    /// Platform specific action information.
    /// </summary>
    public abstract class PlatformAction : IDebugLogType
    {
        /// <summary>
        /// Safe call an action.
        /// </summary>
        /// <param name="action">The action to safe call.</param>
        /// <param name="methodName">Called method name.</param>
        protected void CallAction(Action action, string methodName)
        {
            // A null callback is allowed and simply means nothing is notified.
            if (action != null)
            {
                // Any exception thrown by the callback is caught and discarded, so a failing
                // listener never propagates into the ad system or the caller. The method name is
                // not used here.
                try
                {
                    action();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Safe call an error action.
        /// </summary>
        /// <param name="action">The action to safe call.</param>
        /// <param name="methodName">Called method name.</param>
        /// <param name="error">Error message.</param>
        protected void CallErrorAction(Action<string> action, string error, string methodName)
        {
            if (action != null)
            {
                // Same rule as CallAction: a throwing error listener is swallowed, and a null
                // listener means the error is silently dropped.
                try
                {
                    action(error);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Platform related request helper information.
    /// </summary>
    public class PlatformRequestAction : PlatformAction
    {
        /// <summary>
        /// The complete callback.
        /// </summary>
        private readonly Action Complete;

        /// <summary>
        /// The failed callback.
        /// </summary>
        private readonly Action<string> Failed;

        /// <summary>
        /// Creates a new instance of PlatformRequestAction.
        /// </summary>
        /// <param name="onComplete">The complete callback.</param>
        /// <param name="onFailed">The failed callback.</param>
        public PlatformRequestAction(Action onComplete, Action<string> onFailed)
        {
            Complete = onComplete;
            Failed = onFailed;
        }

        /// <summary>
        /// Calls the complete action.
        /// </summary>
        public void CallComplete()
        {
            // A null Complete callback is skipped, and a throwing one never reaches the caller.
            CallAction(Complete, nameof(CallComplete));
        }

        /// <summary>
        /// Calls the failed action.
        /// </summary>
        /// <param name="error">The error message.</param>
        public void CallFailed(string error)
        {
            // The error text is passed through unchanged, and a null Failed callback is skipped.
            CallErrorAction(Failed, error, nameof(CallFailed));
        }
    }

    /// <summary>
    /// Platform related display helper information.
    /// </summary>
    public class PlatformDisplayAction : PlatformAction
    {
        /// <summary>
        /// The watched action.
        /// </summary>
        private readonly Action Watched;

        /// <summary>
        /// The canceled action.
        /// </summary>
        private readonly Action Cancelled;

        /// <summary>
        /// The error action.
        /// </summary>
        private readonly Action<string> Error;

        /// <summary>
        /// The reward action.
        /// </summary>
        private readonly Action<string, double> RewardGiven;

        /// <summary>
        /// Determines if a reward is required.
        /// </summary>
        private readonly bool RewardRequired;

        /// <summary>
        /// Whether or not the reward is valid.
        /// </summary>
        private bool rewardValid;

        /// <summary>
        /// Creates a new instance of PlatformDisplayAction.
        /// </summary>
        /// <param name="onWatched">Watched callback.</param>
        /// <param name="onCancelled">Cancelled callback.</param>
        /// <param name="onError">Error callback.</param>
        /// <param name="onRewardGiven">Reward callback.</param>
        /// <param name="rewardRequired">Whether a reward is required.</param>
        public PlatformDisplayAction(Action onWatched, Action onCancelled, Action<string> onError, Action<string, double> onRewardGiven, bool rewardRequired)
        {
            Watched = onWatched;
            Cancelled = onCancelled;
            Error = onError;
            RewardGiven = onRewardGiven;
            // Fixed at construction; a rewarded advert passes true so completion alone does not
            // count as watched.
            RewardRequired = rewardRequired;
        }

        /// <summary>
        /// Calls the complete action.
        /// </summary>
        public void CallComplete()
        {
            // Without a required reward the advert always counts as watched. With one, only a
            // prior CallRewardGiven on this instance turns completion into watched; otherwise it
            // counts as cancelled.
            if (!RewardRequired || rewardValid)
            {
                CallWatched();
            }
            else
            {
                CallCancelled();
            }
        }

        /// <summary>
        /// Calls the watched action.
        /// </summary>
        private void CallWatched()
        {
            CallAction(Watched, nameof(CallWatched));
        }

        /// <summary>
        /// Calls the cancelled action.
        /// </summary>
        private void CallCancelled()
        {
            CallAction(Cancelled, nameof(CallCancelled));
        }

        /// <summary>
        /// Calls the error action.
        /// </summary>
        /// <param name="error">The error.</param>
        public void CallError(string error)
        {
            // Reporting an error does not change rewardValid, so a later CallComplete still
            // decides watched or cancelled from any earlier reward.
            CallErrorAction(Error, error, nameof(CallError));
        }

        /// <summary>
        /// Calls the reward given action.
        /// </summary>
        /// <param name="name">The given reward name.</param>
        /// <param name="value">The given reward amount.</param>
        public void CallRewardGiven(string name, double value)
        {
            // Set before the reward callback runs, so a later CallComplete reports watched even if
            // that callback throws or is null.
            rewardValid = true;
            if (RewardGiven != null)
            {
                // Exceptions from the reward callback are swallowed so the display flow continues;
                // rewardValid stays true either way.
                try
                {
                    RewardGiven(name, value);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
