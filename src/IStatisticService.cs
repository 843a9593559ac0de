/// <summary>
/// An analytics backend; StatisticsManager keeps them as Statistics.StatisticalService.
/// </summary>
public interface IStatisticService
{
}
