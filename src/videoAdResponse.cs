/// <summary>
/// What a rewarded video reports back: watched to the end, cancelled, or not ready to show.
/// </summary>
public interface videoAdResponse
{
    void onVideoComplete();
    void onVideoCancelled();
    void onVideoNotReady();
}
