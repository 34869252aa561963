/// <summary>
/// Steps of the level-complete summary. The default, SUMMARY_FINISHED, lets menu input through.
/// </summary>
public enum SummaryState
{
    SUMMARY_FINISHED,
    SUMMARY_WAITING,
    SUMMARY_COUNTING
}
