/// <summary>
/// Receives the pad actions from Game.MyController.
/// </summary>
public interface DPadListener
{
    void OnPadPress(DPadKey key);

    void OnPadRelease(DPadKey key);
}
