using UnityEngine.Advertisements;

/// <summary>
/// Plays the rewarded video through Unity Ads and answers the videoAdResponse it is given.
/// </summary>
public static class RewardedVideo
{
    public static void Show(videoAdResponse response)
    {
        if (!Advertisement.IsReady("rewardedVideo"))
        {
            response.onVideoNotReady();
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (result == ShowResult.Finished)
            {
                response.onVideoComplete();
            }
            else
            {
                response.onVideoCancelled();
            }
        };
        Advertisement.Show("rewardedVideo", options);
    }
}
