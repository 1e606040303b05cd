/*
 * Contract for a statistics window over sampled data: its bounds, count and cached results, plus
 * calls that move or reattach it.
 */
namespace VALBERA.Core.Stability
{
	public interface IStatistics
	{
		int Start { get; }
		int End { get; }
		int Count { get; }
		bool IsEmpty { get; }
		SampledData SampledData { get; }
		StatisticInfo StatisticInfo { get; }

		void Update(SampledData data, int currentHead);
		void MoveForward();
		void UpdateStatisticInfo(double stability, double targetDeviation);
	}
}
