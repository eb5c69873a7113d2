/*
 * Immutable integer bounds Min and Max, set only by the constructor, with a formatted ToString.
 */
namespace LanvaRa.Common
{
	public class Range
	{
		public Range(int min, int max)
		{
			Min = min;
			Max = max;
		}

		public int Min { get; private set; }

		public int Max { get; private set; }

		public override string ToString()
		{
			return string.Format("[Range: Min={0}, Max={1}]", Min, Max);
		}
	}
}
