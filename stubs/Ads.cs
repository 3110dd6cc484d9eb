// Stand-in for the ad service: no ad is ever shown; rewarded requests answer "failed" unless a test set nextRewardedResult.
using System;
using UnityEngine;

namespace ValdatixUtils.Monetization
{
	public enum RewardedResult { complete, skipped, failed }

	public class RewardedParams
	{
		public string placement;
		public Action<RewardedResult> callback;
	}

	public class AdManager
	{
		internal static AdManager _instance;
		public static AdManager instance => _instance ??= new AdManager();
		public RewardedResult nextRewardedResult = RewardedResult.failed;
		public void Initialize() { }
		public void ShowRewarded(RewardedParams p)
		{
			var r = nextRewardedResult;
			nextRewardedResult = RewardedResult.failed;
			p.callback?.Invoke(r);
		}
	}

	public class MopubBanner : MonoBehaviour { }
}
