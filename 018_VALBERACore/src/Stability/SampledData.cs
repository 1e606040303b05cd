namespace VALBERA.Core.Stability
{
	/// <summary>
	/// The ring buffer of samples the statistics read; the writer keeps its head and tail.
	/// </summary>
	public class SampledData
	{
		public SampledData(int capacity)
		{
			Datas = new double[capacity];
		}

		public double[] Datas { get; private set; }

		public int Capacity { get { return Datas.Length; } }
	}
}
